/*
 * Keeps one camera from a list active and switches to another when a digit key 0-9 is pressed. A
 * digit that points past the end of the list falls back to camera 0. The U key toggles the object
 * tagged "Canvas". Disabling the component turns every camera off, and enabling it turns the
 * selected camera back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraController : MonoBehaviour
{
    public List<GameObject> cameras;
    public int activeCamera = 0;
    private GameObject canvas;

    // Use this for initialization
    void Start ()
    {
        // Looked up only once, so the tagged canvas must already exist when the scene starts.
        canvas = GameObject.FindGameObjectWithTag("Canvas");

        foreach (GameObject camera in cameras)
        {
            camera.SetActive(false);
        }
        cameras[activeCamera].SetActive(true);
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The current camera is switched off first; if no digit key is pressed, the same camera is
        // switched back on below.
        cameras[activeCamera].SetActive(false);
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            activeCamera = 0;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            activeCamera = 1;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            activeCamera = 2;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            activeCamera = 3;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            activeCamera = 4;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            activeCamera = 5;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            activeCamera = 6;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            activeCamera = 7;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            activeCamera = 8;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            activeCamera = 9;
        }

        // With three cameras, pressing 5 sets index 5, which resets to camera 0.
        if (activeCamera >= cameras.Count)
        {
            activeCamera = 0;
        }

        cameras[activeCamera].SetActive(true);

        if (Input.GetKeyDown(KeyCode.U))
        {
            if (canvas.activeSelf)
            {
                canvas.SetActive(false);
            }
            else
            {
                canvas.SetActive(true);
            }
        }
    }

    void OnDisable()
    {
        foreach (GameObject camera in cameras)
        {
            camera.SetActive(false);
        }
    }

    void OnEnable()
    {
		cameras[activeCamera].SetActive(true);
    }

}
