/*
 * Switches between an orbit camera during play and a Louise camera at the end of the round, and
 * aims the orbit rig. Start records the Louise camera's local pose and, with one player, turns the
 * rig to that player's viewpoint. In SET and PLAY with more than one active player, each fixed
 * step eases the rig toward a yaw chosen from the active players' viewpoints, or toward Louise's
 * angle around the origin. At GAMEOVER or VICTORY the Louise camera is posed from the arm's angle
 * and takes over.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArcadeOrbitCameraSystem : MonoBehaviour
{
    private GameObject playerManagerObj;
    private ArcadePlayerManager playerManagerComp;
    private GameObject orbitCamera;
    private GameObject louiseCamera;
    private GameObject louiseObject;
    private GameObject louiseArm;

    private const float fMinCameraHeight = 5.0f;

    private Vector3 louiseCameraInitPos;
    private Vector3 louiseCameraInitRot;

    void Awake()
    {
        playerManagerObj = GameObject.Find("PlayerManager");
        playerManagerComp = playerManagerObj.GetComponent<ArcadePlayerManager>();

        this.orbitCamera = this.transform.Find("OrbitCamera").gameObject;
    }

    void Start()
    {
        louiseCamera = GameObject.Find("LouiseCamera").gameObject;
        louiseObject = GameObject.Find("LouiseObject").gameObject;
        louiseArm = GameObject.Find("LouiseArm").gameObject;

        // Captured before anything moves the camera, because UpdateLouiseCamera later restores or
        // mirrors this pose.
        louiseCameraInitPos = louiseCamera.transform.localPosition;
        louiseCameraInitRot = louiseCamera.transform.localEulerAngles;

        this.orbitCamera.GetComponent<Camera>().enabled = true;
        louiseCamera.GetComponent<Camera>().enabled = false;

        if (CommonValues.NumberOfPlayers == 1)
        {
            // Defaults to the first player when no slot has mode 1 or 3; otherwise the first
            // matching slot wins, so index 2 gives id 3 and viewpoint entry 2.
            int iPlayerId = 1;

            for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
            {
                if (CommonValues.PlayerParameterArray[i].mode == 1 || CommonValues.PlayerParameterArray[i].mode == 3)
                {
                    iPlayerId = i + 1;

                    break;
                }
            }

            // The initializer overrides the constructor's values: pitch 35, with both yaw and roll
            // set to the chosen viewpoint.
            Quaternion newRotation = Quaternion.Euler(new Vector3(35.0f, 0.0f, 0.0f) { x = 35.0f, y = CommonValues.fPlayerViewpointArray2[iPlayerId - 1], z = CommonValues.fPlayerViewpointArray2[iPlayerId - 1] });

            this.transform.rotation = newRotation;
        }
    }

    void FixedUpdate()
    {
        if (CommonValues.getGameState() == CommonValues.State.SET || CommonValues.getGameState() == CommonValues.State.PLAY)
        {
            this.orbitCamera.GetComponent<Camera>().enabled = true;
            louiseCamera.GetComponent<Camera>().enabled = false;

            // The rig only rotates when more than one player is active; NumberOfActivePlayers is
            // refreshed just before the check.
            if (CommonValues.NumberOfPlayers > 1)
            {
                CommonMethods.countNumberOfActivePlayer();

                if (CommonValues.NumberOfActivePlayers > 1)
                {
                    UpdateOrbitRotation();
                }
            }
        }

        if (CommonValues.getGameState() == CommonValues.State.GAMEOVER || CommonValues.getGameState() == CommonValues.State.VICTORY)
        {
            // The Louise camera is posed before it is enabled, so its first rendered frame already
            // uses the new pose.
            UpdateLouiseCamera();

            this.orbitCamera.GetComponent<Camera>().enabled = false;
            louiseCamera.GetComponent<Camera>().enabled = true;
        }
    }

    void UpdateOrbitPosition()
    {
        List<Vector3> playerPoints = new List<Vector3>();

        for (int i = 0; i < playerManagerComp.playerSpawnPointArray.Length; ++i)
        {
            playerPoints.Add(playerManagerComp.playerSpawnPointArray[i].transform.position);
        }

        // Calculate the maximum and minimum x and z values
        float maxX = playerPoints.Max(item => item.x);
        float maxZ = playerPoints.Max(item => item.z);
        float minX = playerPoints.Min(item => item.x);
        float minZ = playerPoints.Min(item => item.z);

        // Calculate the average of the maximum (x,z) and minimum (x,z)
        float averageX = (maxX + minX) / 2.0f;
        float averageZ = (maxZ + minZ) / 2.0f;

        // Calculate the distance between the points with the maximum x and z values and the points with the minimum x and z values
        float fDistance = Mathf.Sqrt(Mathf.Pow(maxX - minX, 2.0f) + Mathf.Pow(maxZ - minZ, 2.0f));

        fDistance = Mathf.Max(fDistance, fMinCameraHeight);

        float fAdditionalDistance = 1.2f;

        Vector3 newPos = new Vector3(averageX, 0.0f, averageZ);
        Vector3 newPosCam = new Vector3(0.0f, 0.0f, -(fDistance * fAdditionalDistance));

        this.transform.position = Vector3.Lerp(this.transform.position, newPos, Time.deltaTime);
        this.orbitCamera.transform.localPosition = Vector3.Lerp(this.orbitCamera.transform.localPosition, newPosCam, Time.deltaTime);
    }

    void UpdateOrbitRotation()
    {
        Vector3 direction = new Vector3(this.louiseObject.transform.position.x, 0.0f, this.louiseObject.transform.position.z);

        // Vector3.Angle gives 0 to 180 degrees, so a positive x uses 360 minus the angle to cover
        // the full turn. For example, Louise at (1,0,0) is 90 from back and becomes 270, while at
        // (-1,0,0) it stays 90.
        float directionLocationX = (direction.x <= 0.0f) ? 1.0f : -1.0f;
        float directionCorrection = (directionLocationX >= 0.0f) ? 0.0f : 360.0f;

        float fOffsetAngle = Vector3.Angle(direction, Vector3.back) * directionLocationX + directionCorrection;

        Vector3 newRotationOriginal = new Vector3(35.0f, 0.0f, 0.0f);

        float fOffsetVP_Extrem = 0.0f;
        List<float> allViewpoints = new List<float>();

        for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
        {
            if (CommonValues.PlayerParameterArray[i].state > 0)
            {
                allViewpoints.Add(CommonValues.fPlayerViewpointArray2[i]);
            }
        }

        // Velocity times 30 is added to Louise's angle in the follow case below.
        float fLouiseSpeed = CommonValues.fLouiseVelocity * 30.0f;

        // Max and Min throw on an empty list, so at least one player must have a state above zero.
        fOffsetVP_Extrem = Mathf.Abs(allViewpoints.Max() - allViewpoints.Min());

        // Viewpoint sets that wrap past 0 are matched first: 0, 45 and 315, or 45 and 315, give
        // yaw 0, while 0, 270 and 315, or 0 and 270, or 0 and 315, give 315.
        if (allViewpoints.Count == 3 && allViewpoints.Contains(0.0f) && allViewpoints.Contains(45.0f) && allViewpoints.Contains(315.0f))
        {
            newRotationOriginal.x = 35.0f;
            newRotationOriginal.y = 0.0f;
            newRotationOriginal.z = 0.0f;
        }
        else if (allViewpoints.Count == 2 && allViewpoints.Contains(45.0f) && allViewpoints.Contains(315.0f))
        {
            newRotationOriginal.x = 35.0f;
            newRotationOriginal.y = 0.0f;
            newRotationOriginal.z = 0.0f;
        }
        else if (allViewpoints.Count == 3 && allViewpoints.Contains(0.0f) && allViewpoints.Contains(270.0f) && allViewpoints.Contains(315.0f))
        {
            newRotationOriginal.x = 35.0f;
            newRotationOriginal.y = 315.0f;
            newRotationOriginal.z = 315.0f;
        }
        else if (allViewpoints.Count == 2 && allViewpoints.Contains(0.0f) && allViewpoints.Contains(270.0f))
        {
            newRotationOriginal.x = 35.0f;
            newRotationOriginal.y = 315.0f;
            newRotationOriginal.z = 315.0f;
        }
        else if (allViewpoints.Count == 2 && allViewpoints.Contains(0.0f) && allViewpoints.Contains(315.0f))
        {
            newRotationOriginal.x = 35.0f;
            newRotationOriginal.y = 315.0f;
            newRotationOriginal.z = 315.0f;
        }
        else if (fOffsetVP_Extrem <= 90.0f)
        {
            newRotationOriginal.x = 35.0f;
            newRotationOriginal.y = allViewpoints.Min() + 45.0f;
            newRotationOriginal.z = allViewpoints.Min() + 45.0f;
        }
        else
        {
            newRotationOriginal.x = 35.0f;
            newRotationOriginal.y = fOffsetAngle + fLouiseSpeed;
            newRotationOriginal.z = fOffsetAngle + fLouiseSpeed;
        }

        Quaternion newRotation = Quaternion.Euler(newRotationOriginal);

        // Lerping by deltaTime times 1.5 moves only part of the way each step, so the rig eases
        // toward the target instead of snapping to it.
        this.transform.rotation = Quaternion.Lerp(this.transform.rotation, newRotation, Time.deltaTime * 1.5f);
    }

    void UpdateLouiseCamera()
    {
        // An arm angle above 200 keeps the recorded pose. Otherwise the camera is mirrored: y and
        // z position negated, pitch negated, yaw 300 and roll 180. For example, z 250 keeps the
        // pose and z 90 mirrors it.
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
