/*
 * Adds one of two mode visuals as a child while the object is enabled: modeArray[0] normally, and
 * modeArray[1] when bPlayWithoutCircl is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectLobbyModeButton : MonoBehaviour
{
    public GameObject[] modeArray;

    private GameObject mode;

    private void OnEnable()
    {
        if(CommonValues.bPlayWithoutCircl == false)
        {
            mode = Instantiate(modeArray[0], modeArray[0].transform.position, modeArray[0].transform.rotation, this.transform);
        } else
        {
            mode = Instantiate(modeArray[1], modeArray[1].transform.position, modeArray[1].transform.rotation, this.transform);
        }
    }

    private void OnDisable()
    {
        // Removes the instance made in OnEnable, so each enable creates a fresh one.
        Destroy(mode);
    }
}
