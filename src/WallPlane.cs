/*
 * Builds one flat quad per wall grid cell and picks its texture tile from the neighbouring walls.
 * create_at must run first: it stores the cell, sets four corner vertices at height 0 and two
 * triangles, and fills the shared uv_matrix table. make_uv then counts wall neighbours through
 * Config.wall_manager, chooses an atlas column u and a row v, and writes uv in the corner order
 * that row of uv_matrix gives.
 */
using UnityEngine;


public class WallPlane
{
	int _x, _y;
	public static Matrix4x4 uv_matrix; // oldzero fix
	public static float TEXT_ERROR = 0.005f;
	public int frame;

	public Vector3[] vertices = new Vector3[4];
	public int[] tri = new int[6];
	public Vector2[] uv = new Vector2[4];

	public void create_at(int x, int y){
		
		//oldzero fix
		if(uv_matrix == Matrix4x4.zero){
			uv_matrix[0] = 0; uv_matrix[1] = 1; uv_matrix[2] = 2; uv_matrix[3] = 3;
			uv_matrix[4] = 2; uv_matrix[5] = 0; uv_matrix[6] = 3; uv_matrix[7] = 1;
			uv_matrix[8] = 3; uv_matrix[9] = 2; uv_matrix[10] = 1; uv_matrix[11] = 0;
			uv_matrix[12] = 1; uv_matrix[13] = 3; uv_matrix[14] = 0; uv_matrix[15] = 2;
		}
		//oldzero fix
		
		_x = x; _y = y;
		float low = 0;
		
		vertices[0] = new Vector3(x * Config.CELL_SIZE, low, y * Config.CELL_SIZE);
		vertices[1] = new Vector3(x * Config.CELL_SIZE + Config.CELL_SIZE, low, y * Config.CELL_SIZE);
		vertices[2] = new Vector3(x * Config.CELL_SIZE, low, y * Config.CELL_SIZE + Config.CELL_SIZE);
		vertices[3] = new Vector3(x * Config.CELL_SIZE + Config.CELL_SIZE, low, y * Config.CELL_SIZE + Config.CELL_SIZE);

		tri[0] = 0;
		tri[1] = 2;
		tri[2] = 1;
		tri[3] = 2;
		tri[4] = 3;
		tri[5] = 1;
	}

	public int x { 
		get { return _x;}
	}
	public int y { 
		get { return _y;}
	}

	public void make_uv(){
		int left = Config.wall_manager.is_wall(_x -1, _y)? 1 : 0;
		int right = Config.wall_manager.is_wall(_x + 1, _y)? 1 : 0;
		int top = Config.wall_manager.is_wall(_x, _y + 1)? 1 : 0;
		int down = Config.wall_manager.is_wall(_x, _y - 1)? 1 : 0;
		
		int t = left + right + top + down;


		float u = 0;
		int v = 0;
		switch(t){
		case 0:
			u = 5;
			v = 0;
			break;
		case 4:
			u = 4;
			v = 0;
			break;
		case 2:
			if(left + top == 2){
				u = 3; v = 2;
			}else if ( right + top == 2){
				u = 3; v = 3;
			}else if ( left + down == 2){
				u = 3; v = 1;
			}else if ( right + down == 2){
				u = 3;
			}else{
				u = 0;
				v = down == 1?0:1;
			}
			break;
		case 1:
			u = 2;
			v = down == 1? 0 : (left == 1? 1 : ( right == 1? 3 : 2) );
			break;
		case 3:
			u = 1;
			v = down == 1? (left == 1? (right == 1? 1: 2): 0): 3;
			break;
		}
						
		// Atlas tiles are 0.25 wide, inset by TEXT_ERROR on each side. For example, t = 0 gives u
		// = 5, so l = 0.255, w = 0.505, h = 0.495 and k = 0.745.
		float l = Mathf.Floor(u / 4) * 0.25f + TEXT_ERROR;
		float w = 1 - (u %4)*0.25f - 0.25f + TEXT_ERROR;
		float h = l + 0.25f - TEXT_ERROR * 2;
		float k = w + 0.25f - TEXT_ERROR * 2;

		
		// Row v of uv_matrix decides which uv slot receives each tile corner, so the same tile is
		// laid onto the quad in a different corner order for each v.
		uv[(int)uv_matrix[v*4]] = new Vector2(l, w);
		uv[(int)uv_matrix[v*4 + 1]] = new Vector2(h, w);
		uv[(int)uv_matrix[v*4 + 2]] = new Vector2(l, k);
		uv[(int)uv_matrix[v*4 + 3]] = new Vector2(h, k);

	}

}
