/*
 * Quits the application on Escape or once this object's AudioSource is not playing.
 */
using UnityEngine;

public class AutoExit : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
        if (GetComponent<AudioSource>().isPlaying == false)
        {
            Application.Quit();
        }
    }
}
