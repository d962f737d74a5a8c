/*
 * Drives one player's arm. During play it tilts the arm's rigidbody about its x axis from
 * joystick, touch or bot input each frame, and a per-player slider shows the charge. Awake looks
 * up scene objects, places the canvas widgets by level, colours the slider and picks a bot
 * difficulty from mode flags in CommonValues. It needs playerId set before it runs, because every
 * per-player lookup indexes playerId-1. Touch input arrives through InputByTouchSupport and waits
 * in touchEvent for RotateByTouch. Sensor hits arrive through InputByPlayerSensor and start the
 * bot's reaction countdown.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

namespace Complete
{
    public class PlayerMovement : NetworkBehaviour
    {
        // Public variables.
        public int                                  playerId           =-1;
        /// <summary>
        /// Passed as playerIdChanged-1 to CirCl button queries, apart from playerId, which indexes
        /// the CommonValues arrays.
        /// </summary>
        public int                                  playerIdChanged    =-1;
        public float                                speed              =12f;
        public float                                turnSpeed          =180f;
        public float                                pitchRange         =0.2f;
        public AudioClip[]                          soundHit;
        public Canvas                               playerCanvas;

        // Private variables.
        private UnityEngine.UI.Slider               hitSlider;
        private UnityEngine.UI.Image                hitSliderImage;
        private UnityEngine.UI.Text                 playerState;
        private AudioManager                        audioManager;
        private AudioSource[]                       audioArray;
        private GameObject                          armObject;
        private GameObject                          baseObject;
        private GameObject                          sensorObject;
        private BoxCollider                         sensorCollider;
        /// <summary>
        /// Latch that lets the hit sound start only once per raise; it is cleared on the first
        /// frame the arm is not raised.
        /// </summary>
        private bool                                playSound;
        /// <summary>
        /// While set, the Rotate methods skip all input until the lap count moves one past
        /// currentLouiseRounds.
        /// </summary>
        private bool                                sitOut;
        private int                                 currentLouiseRounds;
        /// <summary>
        /// Seconds the arm may stay raised, counted down across consecutive raised frames and
        /// restored to 0.5 whenever the arm is not raised.
        /// </summary>
        private float                               sitOutTime         =0.5f;
        /// <summary>
        /// Countdown to the next random draw for a return; it reloads with 30, 60 or 90 seconds.
        /// </summary>
        private float                               newGhostTime       =30f;
        /// <summary>
        /// Blocks a second return while backAsGhostTime is still above zero.
        /// </summary>
        private bool                                backAsGhost;
        private float                               backAsGhostTime    =30f; 
        private System.Random                       randomGenerator    =new System.Random();
        private CanvasScenelessController           canvasScenelessController;
        private float                               hitSliderValue;
        /// <summary>
        /// Pitch at rest and at full swing; together they give the slider a maximum of 5+25=30.
        /// </summary>
        private float                               lowestAngle        =5f;
        private float                               highestAngle       =-25f;
        private float                               hitAngle;
        /// <summary>
        /// How long a charged swing is held before the arm rests. The first swing uses 0.2 s and
        /// later ones use 0.1 s.
        /// </summary>
        private float                               resetAngleTime     =0.2f;
        /// <summary>
        /// True while a swing is being applied; it drives the countdowns, the hit sound and the
        /// sit-out timer.
        /// </summary>
        private bool                                setHitAngle;
        /// <summary>
        /// Last touch event received; it persists until a new event overwrites it or RotateByTouch
        /// clears its flags.
        /// </summary>
        private TouchSupport.touchEvent             touchEvent;
        
        private NetcodeManager                      netcodeManager;
        private GameObject                          louiseObject;
        /// <summary>
        /// Starts at 10 so the "&lt;4" trigger in RotateByBot stays false unless botUseDistance
        /// makes it measure the real distance.
        /// </summary>
        private float                               botDistanceToLouise=10f;
        private bool                                botUseDistance;
        private float                               botReactionTime    =1f;
        private float                               botResetTime       =0.2f;
        private bool                                botLouiseDetected;
        /// <summary>
        /// Reaction times in seconds, drawn uniformly by index, so a repeated value is more likely:
        /// in the easy table 0.4, 1 and 2 each come up a third of the time.
        /// </summary>
        private float[]                             botReactionTimeEasyArray  =new float[]{0.4f,0.4f,1f,1f,2f,2f};
        private float[]                             botReactionTimeMediumArray=new float[]{0.2f,0.4f,0.8f,0.8f,1f,1f};
        private float[]                             botReactionTimeHardArray  =new float[]{0.2f,0.4f,0.8f,0.8f  };
        private float[]                             botReactionTimeArray;
        /// <summary>
        /// Swing angles that a distance-triggered bot picks between at random.
        /// </summary>
        private float[]                             botPowerArray             =new float[]{-15f,-25f             };

        /// <summary>
        /// Both events are static, so every player receives every touch and sensor event and
        /// filters by id itself. GameMode must not change between enable and disable, or the
        /// subscriptions will not match.
        /// </summary>
        private void OnEnable()
        {
            if(CommonValues.GameMode!=3)
            {
                PlayerSensor.onColliderEnter+=InputByPlayerSensor;
            }
            TouchSupport.onClickGameObject+=InputByTouchSupport;
        }
        private void OnDisable()
        {
            if(CommonValues.GameMode!=3)
            {
                PlayerSensor.onColliderEnter-=InputByPlayerSensor;
            }
            TouchSupport.onClickGameObject-=InputByTouchSupport;
        }
        private void Awake()
        {
            // GameObject.Find returns null when no object has that name, so a missing
            // AudioManager, CanvasSceneless or NetworkManager throws here.
            audioManager                   =GameObject.Find("AudioManager").                 gameObject.GetComponent<AudioManager  >();
            canvasScenelessController      =GameObject.Find("CanvasSceneless").              gameObject.GetComponent<CanvasScenelessController>();
            // GameLevel must be a valid index into the Player arrays; it picks which arm model
            // this component rotates.
            armObject                      =GetComponent<Player>().playerArmArray [CommonValues.GameLevel];
            baseObject                     =GetComponent<Player>().playerBaseArray[CommonValues.GameLevel];
            audioArray                     =GetComponents<AudioSource>();
            playerState                    =playerCanvas.transform.Find("State").      GetComponent<Text  >();
                    hitSlider              =playerCanvas.transform.Find("HitSlider").  GetComponent<Slider>();
                    hitSliderImage         =hitSlider.    transform.Find("Fill Area"). transform.Find("Fill").GetComponent<Image >();
                    sensorObject           =gameObject.transform.Find("PlayerSensor").gameObject;
                    sensorCollider         =sensorObject.GetComponent<BoxCollider>();
            // In mode 3 the sensor object is switched off and no sensor event is subscribed. A
            // lobby entry whose "Mode" data equals "1" makes this player active with state 1.
            if(CommonValues.GameMode==3)
            {
                sensorObject.SetActive(false);
                netcodeManager         =GameObject.Find("NetworkManager").GetComponent<NetcodeManager>();
                if(netcodeManager.netcodeLobby.Players[playerId-1].Data["Mode"].Value=="1")
                {
                    CommonValues.PlayerParameterArray[playerId-1].state=1;
                }
            }
            else
            {
                // Louise's object is fetched only outside mode 3, for RotateByBot's distance
                // check.
                louiseObject           =GameObject.Find             ("LouiseManager").transform.Find("Louise").
                                        transform.Find              ("LouiseBase").transform.Find("LouiseArm").
                                        transform.Find              ("LouiseObject").
                                        gameObject;
            }
            // The offsets are added to the current local positions, so they stack if Awake logic
            // ever ran twice. Level 1 moves only the state label, levels 2 and 3 move both
            // widgets, and other levels add zero.
            if(CommonValues.GameLevel==1)
            {
                RectTransform rectTransform =hitSlider.gameObject.GetComponent<RectTransform>();
                rectTransform.localPosition+=new Vector3(0,0,0);
                rectTransform               =playerState.gameObject.GetComponent<RectTransform>();
                rectTransform.localPosition+=new Vector3(0,0,-1);
            }
            else if(CommonValues.GameLevel==2 || CommonValues.GameLevel==3)
            {
                RectTransform rectTransform =hitSlider.gameObject.GetComponent<RectTransform>();
                rectTransform.localPosition+=new Vector3(1.5f,0,-2);
                rectTransform               =playerState.gameObject.GetComponent<RectTransform>();
                rectTransform.localPosition+=new Vector3(0,0,-3);
            }
            else
            {
                RectTransform rectTransform =hitSlider.gameObject.GetComponent<RectTransform>();
                rectTransform.localPosition+=new Vector3(0,0,0);
                rectTransform               =playerState.gameObject.GetComponent<RectTransform>();
                rectTransform.localPosition+=new Vector3(0,0,0);
            }    
            // Slider range is 10 to 30 and the charge starts at its minimum.
            hitSlider.minValue             =10f;
            hitSlider.maxValue             =Mathf.Abs(lowestAngle)+Mathf.Abs(highestAngle);
            hitSliderValue                 =10;
            hitSlider.value                =10;
            if(CommonValues.GameMode==2)
            {
                // In team mode the colour comes from the slot whose index is the team number minus
                // one. For example, team 2 uses PlayerParameterArray[1].color.
                hitSliderImage.color       =CommonValues.PlayerParameterArray[CommonValues.PlayerParameterArray[playerId-1].team-1].color;
            }
            else
            {
                hitSliderImage.color       =CommonValues.PlayerParameterArray[playerId-1].color;
            }
            // The charge slider appears only when flag 6 is 0 (charge mode) and the player is not
            // a mode 2 bot.
            if(CommonValues.iPlayerModStateArray[6]==0 && CommonValues.PlayerParameterArray[playerId-1].mode!=2)
            {
                hitSlider.gameObject.      SetActive(true);
            }
            else
            {
                hitSlider.gameObject.      SetActive(false);
            }
            // One branch always runs. If the first test fails, either flag 7 is 0 (second branch)
            // or flag 8 is 0 (third branch), so botReactionTimeArray is never left null. Both
            // flags set gives a wide 10-unit sensor with easy times, flag 7 clear gives a 6-unit
            // sensor with medium times, and the remaining case switches to distance triggering
            // with hard times.
            if(CommonValues.iPlayerModStateArray[7]!=0 && CommonValues.iPlayerModStateArray[8]!=0)
            {
                sensorCollider.size        =new Vector3(10f,3,5); 
                botReactionTimeArray       =botReactionTimeEasyArray;
            }
            else if(CommonValues.iPlayerModStateArray[7]==0)
            {
                sensorCollider.size        =new Vector3( 6f,3,5);
                botReactionTimeArray       =botReactionTimeMediumArray;
            }
            else if(CommonValues.iPlayerModStateArray[8]==0)
            {
                botUseDistance             =true;
                botReactionTimeArray       =botReactionTimeHardArray;
            }
            // Next's upper bound is exclusive, so the index stays within the table.
            int reactionTimeIndex          =randomGenerator.Next(0,botReactionTimeArray.Length);
            botReactionTime                =botReactionTimeArray[reactionTimeIndex];
        }
        private void Update()
        {
            // All movement and the return countdowns pause outside the PLAY state.
            if(CommonValues.getGameState()==CommonValues.State.PLAY)
            {
                if(CommonValues.PlayerParameterArray[playerId-1].state>0)
                {
                    // Mode 2 players are driven by RotateByBot; others read touch or CirCl input
                    // depending on bPlayWithoutCircl.
                    if(CommonValues.PlayerParameterArray[playerId-1].mode!=2)
                    {
                        if(CommonValues.bPlayWithoutCircl)
                        {
                            RotateByTouch   ();
                        }
                        else
                        {
                            RotateByJoystick();
                        }
                    }
                    else
                    {
                        RotateByBot();
                    }
                }
                // Random returns run only while flag 2 is 0.
                if(CommonValues.iPlayerModStateArray[2]==0)
                {
                    newGhostTime-=Time.deltaTime;
                    if(newGhostTime<=0)
                    {
                        float[] time ={30,60,90};
                        int     index=randomGenerator.Next(0,time.Length);
                        newGhostTime =time[index];
                        // Each player's component draws its own slot index, so on each expiry an
                        // eligible player (state 0, mode above 0, not in a return cooldown)
                        // returns with chance 1/MaxNumberOfPlayers.
                        index        =randomGenerator.Next(0,CommonValues.MaxNumberOfPlayers);
                        if(CommonValues.PlayerParameterArray[playerId-1].state==0   &&
                           CommonValues.PlayerParameterArray[playerId-1].mode >0    &&
                           index==(playerId-1)   &&
                           !backAsGhost)
                        {
                            backAsGhost                   =true;
                            // State 2 passes the state>0 test above, so the player's arm responds
                            // to input again from the next frame.
                            CommonValues.PlayerParameterArray[playerId-1].state=2;
                            float[] time_2                 ={20,40,60};
                            int     index_2                =randomGenerator.Next(0,time_2.Length);
                            backAsGhostTime                =time_2[index_2];
                            // The popup is added while holding a lock on the list itself, so other
                            // code that locks popUpList cannot interleave with the add.
                            lock(canvasScenelessController.popUpList)
                            {
                                CanvasScenelessController.popUpStruct popup=new CanvasScenelessController.popUpStruct();
                                popup.color  =CommonValues.PlayerParameterArray[playerId-1].color;
                                popup.name   =CommonValues.PlayerParameterArray[playerId-1].name;
                                popup.view   =CommonValues.fPlayerViewpointArray[playerId-1];
                                popup.message=CommonValues.bGermanLanguage?"IST ZURÜCK IM SPIEL !":
                                                                           "IS BACK IN GAME !";
                                canvasScenelessController.popUpList.Add(popup);
                            }
                        }
                    }
                    // This cooldown runs every frame in play, starting from 30 s, and clears
                    // backAsGhost once it reaches zero.
                    backAsGhostTime-=Time.deltaTime;
                    if(backAsGhostTime<=0)
                    {
                        backAsGhost=false;
                    }
                }
            }
        }
        private void RotateByJoystick()
        {
            if(CommonValues.PlayerParameterArray[playerId-1].state>0 && !sitOut)
            {
                // Charge mode: holding button 1 raises the charge, and releasing it swings the arm
                // by the charged amount.
                if(CommonValues.iPlayerModStateArray[6]==0)
                {
                    if(CirCl.GetButton(playerIdChanged-1,1))
                    {
                        setHitAngle         =false;
                        if(hitSliderValue<30f)
                        {
                            // The charge grows by 10 per second, so one sweep from 10 to 30 takes
                            // about 2 s before it wraps back to the minimum.
                            hitSliderValue +=Time.deltaTime*10f;
                        }
                        else
                        {
                            hitSliderValue  =hitSlider.minValue;
                        }
                        hitSlider.value     =hitSliderValue;
                    }
                    if(CirCl.GetButtonUp(playerIdChanged-1,1))
                    {
                        setHitAngle     =true;
                    }
                    if(setHitAngle)
                    {
                        resetAngleTime  -=Time.deltaTime;
                        // The charge maps to a pitch below -15. For example, a charge of 12 gives
                        // -17, while 16 gives -21; its magnitude exceeds 20, so it snaps to the
                        // full -25.
                        hitAngle         =-(hitSliderValue+lowestAngle);
                        if(Mathf.Abs(hitAngle)>20f)
                        {
                            hitAngle     =highestAngle;
                        }
                        Rotate(hitAngle);
                    }
                    // After the swing time runs out the arm rests and the charge is set to 30. On
                    // the next hold, 30 is not below 30, so the charge wraps to 10 on the first
                    // frame.
                    if(resetAngleTime<0f)
                    {
                        setHitAngle     =false;
                        resetAngleTime  =0.1f;
                        hitAngle        =lowestAngle;
                        hitSliderValue  =hitSlider.maxValue;
                        Rotate(hitAngle);
                    }
                }
                else
                {
                    // Direct mode: the arm is at full swing while the button is held and at rest
                    // otherwise, recomputed every frame.
                    if(CirCl.GetButton(playerIdChanged-1,1))
                    {
                        setHitAngle=true;
                        hitAngle   =highestAngle;
                    }
                    else
                    {
                        setHitAngle=false;
                        hitAngle   =lowestAngle;
                    }
                    Rotate(hitAngle);
                }
                if(setHitAngle)
                {
                    if(!audioArray[0].isPlaying && !playSound)
                    {
                        playSound=true;
                        audioArray[0].Stop();
                        audioArray[0].clip  =soundHit[CommonValues.GameLevel];
                        audioArray[0].volume=1;
                        audioArray[0].Play();
                    }
                    // A charged swing lasts only 0.1 to 0.2 s, so it never uses up the 0.5 s.
                    // Holding the button in direct mode for over 0.5 s benches the player.
                    sitOutTime -=Time.deltaTime;
                    if(sitOutTime<=0)
                    {
                        sitOut   =true;
                        Rotate(lowestAngle);
                        // The current lap count is stored so the check below can detect the next
                        // lap.
                        currentLouiseRounds            =CommonValues.iLouiseRounds;
                        lock(canvasScenelessController.popUpList)
                        {
                            CanvasScenelessController.popUpStruct popup=new CanvasScenelessController.popUpStruct();
                            popup.color  =CommonValues.PlayerParameterArray[playerId-1].color;
                            popup.name   =CommonValues.PlayerParameterArray[playerId-1].name;
                            popup.view   =CommonValues.fPlayerViewpointArray[playerId-1];
                            popup.message=CommonValues.bGermanLanguage?"MUSS EINE RUNDE AUSSETZEN !":
                                                                       "MUST SIT OUT ONE ROUND !";
                            canvasScenelessController.popUpList.Add(popup);
                        }
                    }
                }
                else
                {
                    playSound =false;
                    sitOutTime=0.5f;
                }
            }
            // The sit-out lifts one lap after it began; this also restores sitOutTime.
            if(sitOut && currentLouiseRounds+1==CommonValues.iLouiseRounds)
            {
                sitOut   =false;
                sitOutTime=0.5f;
            }
        }
        private void RotateByTouch()
        {
            // The flags are copied first because the swing step clears touchEvent, and later
            // checks in this frame still need the values from the start of the frame.
            int   touch_player_id=touchEvent.player_id;
            bool  touch_up       =touchEvent.up;
            bool  touch_down     =touchEvent.down;
            if(CommonValues.PlayerParameterArray[playerId-1].state>0 && !sitOut)
            {
                if(CommonValues.iPlayerModStateArray[6]==0)
                {
                    // Events with another player's id are ignored, since every player's component
                    // receives them.
                    if(touch_down && !touch_up && touch_player_id==playerId)
                    {
                        setHitAngle        =false;
                        if(hitSliderValue<30f)
                        {
                            hitSliderValue +=Time.deltaTime*10f;
                        }
                        else
                        {
                            hitSliderValue  =hitSlider.minValue;
                        }
                        hitSlider.value    =hitSliderValue;
                    }
                    if(!touch_down)
                    {
                        if(touch_up && touch_player_id==playerId)
                        {
                            setHitAngle    =true;
                        }
                    }
                    if(setHitAngle)
                    {
                        // Clearing the stored flags makes one up event trigger exactly one swing.
                        touchEvent.up      =false;
                        touchEvent.down    =false;
                        resetAngleTime    -=Time.deltaTime;
                        hitAngle           =-(hitSliderValue+lowestAngle);
                        if(Mathf.Abs(hitAngle)>20f)
                        {
                            hitAngle       =highestAngle;
                        }
                        Rotate(hitAngle);
                    }
                    // Unlike the joystick path, the rest position waits until no touch flags are
                    // pending.
                    if(!touch_down && !touch_up && resetAngleTime<0f)
                    {
                        setHitAngle        =false;
                        resetAngleTime     =0.1f;
                        hitAngle           =lowestAngle;
                        hitSliderValue     =hitSlider.maxValue;
                        Rotate(hitAngle);
                    }
                }
                else
                {
                    // Here the stored flags are never cleared, so the arm stays raised until a
                    // later event arrives with down false or another player's id.
                    if(touch_down && touch_player_id==playerId)
                    {
                        setHitAngle        =true;
                        hitAngle           =highestAngle;
                    }
                    else
                    {
                        setHitAngle        =false;
                        hitAngle           =lowestAngle;
                    }
                    Rotate(hitAngle);
                }
                if(setHitAngle)
                {
                    if(!audioArray[0].isPlaying && !playSound)
                    {
                        playSound          =true;
                        audioArray[0].Stop();
                        audioArray[0].clip =soundHit[CommonValues.GameLevel];
                        audioArray[0].volume=1;
                        audioArray[0].Play();
                    }
                    sitOutTime            -=Time.deltaTime;
                    if(sitOutTime<=0)
                    {
                        sitOut             =true;
                        Rotate(lowestAngle);
                        currentLouiseRounds=CommonValues.iLouiseRounds;
                        lock(canvasScenelessController.popUpList)
                        {
                            CanvasScenelessController.popUpStruct popup=new CanvasScenelessController.popUpStruct();
                            popup.color   =CommonValues.PlayerParameterArray[playerId-1].color;
                            popup.name    =CommonValues.PlayerParameterArray[playerId-1].name;
                            popup.view    =CommonValues.fPlayerViewpointArray[playerId-1];
                            popup.message = CommonValues.bGermanLanguage?"MUSS EINE RUNDE AUSSETZEN !":
                                                                          "MUST SIT OUT ONE ROUND !";
                            canvasScenelessController.popUpList.Add(popup);
                        }
                     
                    }
                }
                else
                {
                    playSound          =false;
                    sitOutTime         =0.5f;
                }
            }
            // Sit-out is lifted the same way as in RotateByJoystick, one lap after it began.
            if(sitOut && currentLouiseRounds+1==CommonValues.iLouiseRounds)
            {
                sitOut                 =false;
                sitOutTime             =0.5f;
            }
        }
        private void RotateByBot()
        {
            // Only distance bots measure the distance. Their reaction time is never counted down,
            // so they swing only when Louise comes within 4 units.
            if(botUseDistance)
            {
                botDistanceToLouise    =Vector3.Distance(sensorCollider.transform.position,louiseObject.transform.position);
            }
            // Other bots start counting their reaction time once the sensor has reported Louise.
            if(botLouiseDetected && !botUseDistance)
            {
                botReactionTime       -=Time.deltaTime;
            }
            // On a trigger, a fresh reaction time is drawn. While a distance bot stays within 4
            // units this runs every frame, picking a new swing angle each time.
            if(botReactionTime<=0 || botDistanceToLouise<4)
            {
                setHitAngle            =true;
                botLouiseDetected      =false;
                int  index             =randomGenerator.Next(0,botReactionTimeArray.Length);
                botReactionTime        =botReactionTimeArray[index];
                float angle            =0;
                if(botUseDistance)
                {
                    index              =randomGenerator.Next(0,botPowerArray.Length);
                    angle              =botPowerArray[index];
                }
                else
                {
                    angle              =highestAngle;
                }
                hitAngle               =angle;
            }
            if(setHitAngle)
            {
                // A swing is held for 0.2 s, then the arm returns to rest and the timer reloads.
                botResetTime          -=Time.deltaTime;
            }
            if(botResetTime<0f)
            {
                botResetTime           =0.2f;
                setHitAngle            =false;
                hitAngle               =lowestAngle;
            }
            // Rotate runs every frame, so the arm keeps its rest pitch even when nothing
            // triggered.
            Rotate(hitAngle);
            if(setHitAngle)
            {
                if(!audioArray[0].isPlaying && !playSound)
                {
                    playSound          =true;
                    audioArray[0].Stop();
                    audioArray[0].clip =soundHit[CommonValues.GameLevel];
                    audioArray[0].volume=1;
                    audioArray[0].Play();
                }
            }
            else
            {
                playSound              =false;
            }
        }
        /// <summary>
        /// Called by the static TouchSupport event and by SendMessage from NetcodePlayer. A newer
        /// event overwrites one that RotateByTouch has not read yet.
        /// </summary>
        private void InputByTouchSupport(TouchSupport.touchEvent touch_event)
        {
            touchEvent                 =touch_event;
        }
        /// <summary>
        /// Accepts only this player's sensor and objects whose name contains "Louise"
        /// (case-sensitive).
        /// </summary>
        private void InputByPlayerSensor(Collider collider,int player_id)
        {
            if(collider.gameObject.name.Contains("Louise") && player_id==playerId)
            {
                botLouiseDetected      =true;
            }
        }
        /// <summary>
        /// Keeps the arm's current y and z angles and replaces only the x pitch. The rotation goes
        /// through the Rigidbody rather than the transform, so the physics engine applies it.
        /// </summary>
        private void Rotate(float angle)
        {
             Quaternion rotation       =Quaternion.Euler(new Vector3(angle,armObject.transform.eulerAngles.y,armObject.transform.eulerAngles.z));
             armObject.GetComponent<Rigidbody>().MoveRotation(rotation);
        }
    }
}
