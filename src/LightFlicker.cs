/*
 * Makes a lamp's Light flicker. At full intensity it has a random chance each frame of going dark.
 * Once dark, it stays off for about half a second before being restored to maxIntensity.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour
{
    [SerializeField] private GameObject lamp;
    [SerializeField] private float maxIntensity = 2.0f;
    [SerializeField] private int flickerSpeed = 200;

    private float lampOffTimer;

    private void Start()
    {
        
    }

    void Update()
    {
        if (lamp.GetComponent<Light>().intensity == 0 && lampOffTimer < .5f)
        {
            lampOffTimer += Time.deltaTime;
        }
        else if (lamp.GetComponent<Light>().intensity != 0 && Random.Range(1, flickerSpeed) == 1)
        {
            lamp.GetComponent<Light>().intensity = 0;
        }
        else
        {
            lampOffTimer = 0;
            lamp.GetComponent<Light>().intensity = maxIntensity;
        }
    }
}
