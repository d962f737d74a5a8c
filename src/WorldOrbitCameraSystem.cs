/*
 * Points the orbit rig at this client's seat and switches its camera on or off by game state.
 * Awake sets a 35-degree pitch and a yaw taken from fPlayerViewpointArray2 for this client's
 * playerId. FixedUpdate enables the camera in PLAY and disables it in GAMEOVER or DRAWN, leaving
 * it as it is in other states.
 */
using UnityEngine;

public class WorldOrbitCameraSystem : MonoBehaviour
{
    private GameObject playerManagerObj;
    private WorldPlayerManager playerManagerComp;
    private GameObject orbitCamera;
    private const float fMinCameraHeight = 5;

    private NetcodeManager netcodeManager;

    private void Awake()
    {
        playerManagerObj = GameObject.Find("PlayerManager");
        playerManagerComp = playerManagerObj.GetComponent<WorldPlayerManager>();
        netcodeManager = GameObject.Find("NetworkManager").GetComponent<NetcodeManager>();

        orbitCamera = transform.Find("OrbitCamera").gameObject;

        // playerId is 1-based, so player 1 reads index 0. The initializer sets the same x of 35
        // and replaces y with the seat angle.
        Quaternion newRotation = Quaternion.Euler(new Vector3(35, 0, 0) { x = 35, y = CommonValues.fPlayerViewpointArray2[netcodeManager.playerId-1], z = 0 });
        transform.rotation = newRotation;
    }

    private void FixedUpdate()
    {
        if (CommonValues.getGameState() == CommonValues.State.PLAY)
        {
            orbitCamera.GetComponent<Camera>().enabled = true;
        }

        if (CommonValues.getGameState() == CommonValues.State.GAMEOVER || CommonValues.getGameState() == CommonValues.State.DRAWN)
        {
            orbitCamera.GetComponent<Camera>().enabled = false;
        }
    }

    private void UpdateOrbitRotation()
    {
        Quaternion newRotation = Quaternion.Euler(new Vector3(35, 0, 0) { x = 35, y = CommonValues.fPlayerViewpointArray2[netcodeManager.playerId-1], z = 0 });
        // The Lerp factor deltaTime*1.5 moves a fixed fraction of the remaining angle per call: at
        // a deltaTime of 0.02 that is 3 percent.
        transform.rotation = Quaternion.Lerp(transform.rotation, newRotation, Time.deltaTime * 1.5f);
    }
}
