/*
 * Runs the scene's two cameras: an orbit camera on a rig that turns to frame the active players,
 * and a camera named LouiseCamera that takes over once the round ends. Awake caches the player
 * manager and the orbit child. Start finds Louise's objects and sets the starting angle for
 * single-player games. FixedUpdate picks the camera by game state and, with more than one active
 * player, eases the rig toward the rotation from UpdateOrbitRotation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OrbitCameraSystem : MonoBehaviour
{
    GameObject playerManagerObj;
    PlayerManager playerManagerComp;
    GameObject orbitCamera, louiseCamera, louiseObject, louiseArm;
    const float fMinCameraHeight = 5.0f;
    Vector3 louiseCameraInitPos, louiseCameraInitRot;

    private void Awake()
    {
        playerManagerObj = GameObject.Find("PlayerManager");
        playerManagerComp = playerManagerObj.GetComponent<PlayerManager>();
        orbitCamera = transform.Find("OrbitCamera").gameObject;
    }

    void Start()
    {
        // This is done in Start because these objects are looked up by name across the scene.
        // LouiseObject and LouiseArm come from the Louise prefab that LouiseManager instantiates
        // in its Awake.
        louiseCamera = GameObject.Find("LouiseCamera").gameObject;
        louiseObject = GameObject.Find("LouiseObject").gameObject;
        louiseArm = GameObject.Find("LouiseArm").gameObject;
        louiseCameraInitPos = louiseCamera.transform.localPosition;
        louiseCameraInitRot = louiseCamera.transform.localEulerAngles;
        orbitCamera.GetComponent<Camera>().enabled = true;
        louiseCamera.GetComponent<Camera>().enabled = false;

        if (CommonValues.NumberOfPlayers == 1)
        {
            // Defaults to position 1 when no player has mode 1 or 3. Otherwise it holds the
            // 1-based position of the first such player, so slot index 2 gives 3 and reads
            // viewpoint entry 2.
            int iActivePlayerPos = 1;
            for (int iPlayerPosition = 0; iPlayerPosition < CommonValues.MaxNumberOfPlayers; iPlayerPosition++)
            {
                if (CommonValues.PlayerParameterArray[iPlayerPosition].mode == 1 ||
                    CommonValues.PlayerParameterArray[iPlayerPosition].mode == 3)
                {
                    iActivePlayerPos = iPlayerPosition + 1;
                    break;
                }
            }
            // The object initializer overwrites the constructor's components, so the Euler angles
            // are 35 on x and the player's viewpoint angle on both y and z.
            var rotation = Quaternion.Euler(new Vector3(35.0f, 0.0f, 0.0f)
            {
                x = 35.0f, y = CommonValues.fPlayerViewpointArray2[iActivePlayerPos - 1], z = CommonValues.fPlayerViewpointArray2[iActivePlayerPos - 1]
            });
            transform.rotation = rotation;
        }
    }

    void FixedUpdate()
    {
        if (CommonValues.getGameState() == CommonValues.State.SET ||
            CommonValues.getGameState() == CommonValues.State.PLAY)
        {
            orbitCamera.GetComponent<Camera>().enabled = true;
            louiseCamera.GetComponent<Camera>().enabled = false;
            if (CommonValues.NumberOfPlayers > 1)
            {
                // The active-player count is refreshed every physics step. With one or fewer
                // active players the rig keeps its last rotation.
                CommonMethods.countNumberOfActivePlayer();
                if (CommonValues.NumberOfActivePlayers > 1)
                {
                    UpdateOrbitRotation();
                }
            }
        }

        if (CommonValues.getGameState() == CommonValues.State.GAMEOVER ||
            CommonValues.getGameState() == CommonValues.State.DRAWN)
        {
            // On GAMEOVER or DRAWN the Louise camera is re-posed every physics step from the arm's
            // current angle and replaces the orbit camera.
            UpdateLouiseCamera();
            orbitCamera.GetComponent<Camera>().enabled = false;
            louiseCamera.GetComponent<Camera>().enabled = true;
        }
    }
    
    private void UpdateOrbitPosition()
    {
        var pList = new List<Vector3>();
        for (int i = 0; i < playerManagerComp.playerSpawnPointArray.Length; i++)
        {
            pList.Add(playerManagerComp.playerSpawnPointArray[i].transform.position);
        }
    
        // The target is the centre of the spawn points' bounding box in XZ, and the pull-back is
        // its diagonal times 1.2. For x from -4 to 4 and z from -3 to 3 the diagonal is 10, so the
        // camera heads for local z -12.
        float maxX = pList.Max(item => item.x);
        float maxZ = pList.Max(item => item.z);
        float minX = pList.Min(item => item.x);
        float minZ = pList.Min(item => item.z);
    
        float centerX = (maxX + minX) / 2.0f;
        float centerZ = (maxZ + minZ) / 2.0f;
    
        float deltaDist = Mathf.Sqrt(Mathf.Pow(maxX - minX, 2) + Mathf.Pow(maxZ - minZ, 2));
        deltaDist = Mathf.Max(deltaDist, fMinCameraHeight);
    
        float ratio = 1.2f;
        var centerVec = new Vector3(centerX, 0.0f, centerZ);
        var distVec = new Vector3(0, 0, -deltaDist * ratio);
        transform.position = Vector3.Lerp(transform.position, centerVec, Time.deltaTime);
        orbitCamera.transform.localPosition = Vector3.Lerp(orbitCamera.transform.localPosition, distVec, Time.deltaTime);
    }

    private void UpdateOrbitRotation()
    {
        Vector3 louiseVec = new Vector3(louiseObject.transform.position.x, 0, louiseObject.transform.position.z);
        // Vector3.Angle gives 0 to 180 degrees from straight back, and for positive x the result
        // becomes 360 minus that angle. So Louise at (-1, 0, -1) gives 45 and at (1, 0, -1) gives
        // 315.
        float sign = (louiseVec.x <= 0) ? 1 : -1;
        float nextBase = (sign >= 0) ? 0 : 360;
        float louiseAngle = (Vector3.Angle(louiseVec, Vector3.back)) * sign + nextBase;
        Vector3 quartVec = new Vector3(35.0f, 0.0f, 0.0f);
        float playerViewSpan = 0.0f;
    
        var pRotList = new List<float>();
        for (int iPlayerID = 0; iPlayerID < CommonValues.MaxNumberOfPlayers; iPlayerID++)
        {
            if (CommonValues.PlayerParameterArray[iPlayerID].state > 0)
            {
                pRotList.Add(CommonValues.fPlayerViewpointArray2[iPlayerID]);
            }
        }
        float louiseOffsetRot = CommonValues.fLouiseVelocity * 30.0f;
        // Only players whose state is above zero contribute viewpoints, and the span is the gap
        // between the largest and smallest of them.
        playerViewSpan = Mathf.Abs(pRotList.Max() - pRotList.Min());
    
        // Certain fixed viewpoint sets pick a preset rotation. Otherwise, viewpoints within 90
        // degrees are framed from the smallest plus 45, so 90 and 180 give 135. Wider spreads
        // follow Louise's angle shifted by fLouiseVelocity times 30.
        if ((pRotList.Count == 3) && pRotList.Contains(0) && pRotList.Contains(45) && pRotList.Contains(315))
        {
            quartVec.x = 35.0f; quartVec.y = 0.0f; quartVec.z = 0.0f;
        }
        else if ((pRotList.Count == 2) && pRotList.Contains(45) && pRotList.Contains(315))
        {
            quartVec.x = 35.0f; quartVec.y = 0.0f; quartVec.z = 0.0f;
        }
        else if ((pRotList.Count == 3) && pRotList.Contains(0) && pRotList.Contains(270) && pRotList.Contains(315))
        {
            quartVec.x = 35.0f; quartVec.y = 315.0f; quartVec.z = 315.0f;
        }
        else if ((pRotList.Count == 2) && pRotList.Contains(0) && pRotList.Contains(270))
        {
            quartVec.x = 35.0f; quartVec.y = 315.0f; quartVec.z = 315.0f;
        }
        else if ((pRotList.Count == 2) && pRotList.Contains(0) && pRotList.Contains(315))
        {
            quartVec.x = 35.0f; quartVec.y = 315.0f; quartVec.z = 315.0f;
        }
        else if (playerViewSpan <= 90.0f)
        {
            quartVec.x = 35.0f;
            quartVec.y = pRotList.Min() + 45.0f;
            quartVec.z = pRotList.Min() + 45.0f;
        }
        else
        {
            quartVec.x = 35.0f; quartVec.y = louiseAngle + louiseOffsetRot; quartVec.z = louiseAngle + louiseOffsetRot;
        }
        Quaternion rotation = Quaternion.Euler(quartVec);
        // Each call moves the rig 1.5 times deltaTime of the way toward the target, so changes
        // between presets are smoothed.
        transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * 1.5f);
    }

    private void UpdateLouiseCamera()
    {
        // When the arm's z angle is above 200 degrees, the camera uses its saved pose. Otherwise
        // it is mirrored: the saved y and z position and x rotation are negated, with fixed 300
        // and 180 for the y and z rotation.
        if (Mathf.Abs(louiseArm.transform.eulerAngles.z) > 200.0f)
        {
            louiseCamera.transform.localPosition = louiseCameraInitPos;
            louiseCamera.transform.localEulerAngles = louiseCameraInitRot;
        }
        else
        {
            louiseCamera.transform.localPosition = new Vector3(louiseCameraInitPos.x, -louiseCameraInitPos.y, -louiseCameraInitPos.z);
            louiseCamera.transform.localEulerAngles = new Vector3(-louiseCameraInitRot.x, 300.0f, 180.0f);
        }
    }
}
