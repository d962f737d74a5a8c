/*
 * Sets up the scene for the level in CommonValues.GameLevel: it picks that level's skybox and
 * background texture, and instantiates its light, ground and background prefabs as children of
 * this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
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
    void Awake(){
        RenderSettings.skybox = levelSkyboxes[CommonValues.GameLevel];
        backgroundImage.texture = levelBackgroundTextureArray[CommonValues.GameLevel];
        // The light keeps the position stored in its own prefab, while ground and background go to
        // their spawn points. GameLevel must be a valid index into every array.
        Instantiate(levelLightArray[CommonValues.GameLevel], levelLightArray[CommonValues.GameLevel].transform.position,
            levelLightArray[CommonValues.GameLevel].transform.rotation, gameObject.transform);
        Instantiate(levelGroundArray[CommonValues.GameLevel], groundSpawnPoint.position,
            levelGroundArray[CommonValues.GameLevel].transform.rotation, gameObject.transform);
        Instantiate(levelBackgroundArray[CommonValues.GameLevel], backgroundSpawnPoint.position,
            levelBackgroundArray[CommonValues.GameLevel].transform.rotation, gameObject.transform);       
    }
}
