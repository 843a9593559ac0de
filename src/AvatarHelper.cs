/*
 * Crops a UITexture's image to a square by setting its UV rect; square images and missing textures
 * are left untouched.
 */
using UnityEngine;

public class AvatarHelper  {

    public static void scale_avatar( UITexture avatar ) {
        if( !avatar || !avatar.mainTexture )
            return;
        float ratio = (float)avatar.mainTexture.width / (float)avatar.mainTexture.height;
        if( ratio > 1 ) {
            float scale = 1 / ratio;
            // For example, 200x100 gives ratio 2 and scale 0.5, so the rect is x 0.25, width 0.5:
            // the middle half.
            avatar.uvRect = new Rect( ( 1 - scale ) / 2, 0, scale, 1 );
        }else if( ratio < 1 ) {
            float scale = 1 * ratio;
            avatar.uvRect = new Rect( 0, 1 - scale, 1, scale );
        }
    }
}
