/*
 * While enabled, keeps one child copy of a mode prefab under this object: modeArray[1] when
 * bPlayWithoutCircl is set, otherwise modeArray[0]. OnDisable destroys it, so each enable makes a
 * new copy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectModeButton : MonoBehaviour
{
    public GameObject[] modeArray;

    private GameObject mode;

    private void OnEnable()
    {
        if (!CommonValues.bPlayWithoutCircl)
        {
            // player icons 
            mode = Instantiate(modeArray[0], modeArray[0].transform.position, modeArray[0].transform.rotation, transform);
        }
        else
        {
            // player icons for CirCl
            mode = Instantiate(modeArray[1], modeArray[1].transform.position, modeArray[1].transform.rotation, transform);
        }
    }

    private void OnDisable()
    {
        Destroy(mode);
    }
}
