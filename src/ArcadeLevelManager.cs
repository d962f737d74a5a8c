/*
 * Builds the current level's scenery. The skybox, background texture, light, ground and background
 * are all chosen by CommonValues.GameLevel, so every array needs an entry at that index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeLevelManager : MonoBehaviour
{
    public RawImage backgroundImage;

    public Transform lightSpawnPoint;
    public Transform groundSpawnPoint;
    public Transform backgroundSpawnPoint;

    public GameObject[] levelLightArray;
    public GameObject[] levelGroundArray;
    public GameObject[] levelBackgroundArray;

    public Texture[] levelBackgroundTextureArray;
    public Material[] levelSkyboxes;

    void Awake()
    {
        RenderSettings.skybox = levelSkyboxes[CommonValues.GameLevel];
        backgroundImage.texture = levelBackgroundTextureArray[CommonValues.GameLevel];

        // The light keeps its prefab's own position and rotation, while ground and background are
        // placed at their spawn points; all three become children of this object.
        Instantiate(levelLightArray[CommonValues.GameLevel], levelLightArray[CommonValues.GameLevel].transform.position, levelLightArray[CommonValues.GameLevel].transform.rotation, this.gameObject.transform);
        Instantiate(levelGroundArray[CommonValues.GameLevel], groundSpawnPoint.position, levelGroundArray[CommonValues.GameLevel].transform.rotation, this.gameObject.transform);
        Instantiate(levelBackgroundArray[CommonValues.GameLevel], backgroundSpawnPoint.position, levelBackgroundArray[CommonValues.GameLevel].transform.rotation, this.gameObject.transform);
    }
}
