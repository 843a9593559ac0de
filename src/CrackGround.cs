/*
 * Fades a private copy of the renderer's material, so objects sharing the original are untouched.
 * Alpha is 1 minus the square of seconds since enable: 0.75 at half a second, 0 at one second.
 */
using UnityEngine;

public class CrackGround : MonoBehaviour
{
    private Material m_mat;
    private float m_startTime;	

    void Start()
    {
        m_mat = new Material(renderer.material);
        renderer.material = m_mat;
    }

    void OnEnable()
    {
        m_startTime = Time.time;
    }

    void Update()
    {
        m_mat.SetFloat("_Alpha", 1.0f - (Time.time - m_startTime) * (Time.time - m_startTime));
    }
}
