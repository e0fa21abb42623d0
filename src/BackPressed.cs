/*
 * Loads the named test scene on any frame in which Escape is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackPressed : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            SceneManager.LoadScene("DordevelAdsTestScene");
    }
}
