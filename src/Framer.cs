/*
 * Shows one frame at a time. Every Delay seconds the current frame is hidden and the next one is
 * shown, wrapping back to the first. The first Update switches from frame 0 to frame 1.
 */
using UnityEngine;

public class Framer : MonoBehaviour
{
    public GameObject[] Frames;
    public float Delay = 0.1f;
    int pointer;
    float timer;
    

    void Update()
    {
        if (timer <= 0)
        {
            Frames[pointer].SetActive(false);
            pointer++;
            if (pointer > Frames.Length - 1) pointer = 0;
            Frames[pointer].SetActive(true);
            timer = Delay;
        }
        timer -= Time.deltaTime;
    }
}
