/*
 * Builds the level chosen by CommonValues.GameLevel in Awake. It sets the skybox and background
 * texture and instantiates that level's light, ground and background prefabs as children of this
 * object. Every array must hold an entry at that index.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldLevelManager : MonoBehaviour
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

    private void Awake()
    {
        RenderSettings.skybox = levelSkyboxes[CommonValues.GameLevel];
        backgroundImage.texture = levelBackgroundTextureArray[CommonValues.GameLevel];
        // The light keeps its prefab's own position and rotation, while ground and background take
        // their spawn points' positions.
        Instantiate(levelLightArray[CommonValues.GameLevel], levelLightArray[CommonValues.GameLevel].transform.position, levelLightArray[CommonValues.GameLevel].transform.rotation, gameObject.transform);
        Instantiate(levelGroundArray[CommonValues.GameLevel], groundSpawnPoint.position, levelGroundArray[CommonValues.GameLevel].transform.rotation, gameObject.transform);
        Instantiate(levelBackgroundArray[CommonValues.GameLevel], backgroundSpawnPoint.position, levelBackgroundArray[CommonValues.GameLevel].transform.rotation, gameObject.transform);
    }
}
