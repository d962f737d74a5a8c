/*
 * Keeps one player's lives and shows them as coin objects. Awake spawns four coins from the prefab
 * for the current level, hides the fourth and tags each with this player's id. The static
 * PlayerCoin events then route coin contacts into TakeDamage, where each instance ignores every id
 * but its own. On level 0 a life is lost when coins touch the ground or all fall below a height;
 * on other levels each accepted contact hides one coin. FixedUpdate can grant a one-round shield,
 * and OnDeath records score and ranking in CommonValues once.
 */
using System;
using System.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace Complete
{
    public class PlayerHealth : MonoBehaviour
    {
        public int playerId = 1;
        public AudioClip[] soundCoinAppear;
        public AudioClip[] soundCoinDisappear;
        public GameObject[] playerCoinArray;
        public GameObject[] playerHealthObjArray;
        public GameObject[] activeCoinArray = new GameObject[4];
        public GameObject[] activeCoinSpawnPointArray = new GameObject[4];
        public GameObject activeCoin;
        public GameObject activeHealthObj;

        private AudioManager audioManager;
        private AudioSource[] audioArray;
        private int playerHealth = 3;
        private int playerHealthStart = 3;
        private int playerHealthMax = 3;
        private float currentHealth;
        /// <summary>
        /// Both debounce timers count down in FixedUpdate during PLAY and may go negative. A hit is
        /// accepted only once the relevant timer is below zero, and accepting it resets the timer.
        /// </summary>
        private float collisionDebounceTime = 0.5f;
        private float colliderDebounceTime = 1f;
        /// <summary>
        /// The Louise round count at the last protection check; playerHealthStart holds the health
        /// recorded at that same check.
        /// </summary>
        private int currentLouiseRounds;
        private bool masterOfProtection = false;
        private GameObject playerProtection;
        private CanvasScenelessController canvasScenelessController;
        LouiseAnimator louiseAnimator;

        void OnEnable()
        {
            // Every PlayerHealth subscribes to the same static events, so each one receives all
            // coins' events and TakeDamage filters them by id. Unsubscribing in OnDisable stops
            // disabled players from reacting.
            PlayerCoin.onColliderEvent += OnColliderEvent;
            PlayerCoin.onCollisionEvent += OnCollisionEvent;
        }

        void OnDisable()
        {
            PlayerCoin.onColliderEvent -= OnColliderEvent;
            PlayerCoin.onCollisionEvent -= OnCollisionEvent;
        }

        void Awake()
        {
            audioArray = GetComponents<AudioSource>();
            audioManager = GameObject.Find("AudioManager").gameObject.GetComponent<AudioManager>();
            canvasScenelessController = GameObject.Find("CanvasSceneless").gameObject.GetComponent<CanvasScenelessController>();

            // The prefab and health object are chosen by level index, so both arrays need an entry
            // for each level.
            activeCoin = playerCoinArray[CommonValues.GameLevel];
            activeHealthObj = playerHealthObjArray[CommonValues.GameLevel];

            // Set the active Coins for the Display
            activeCoinSpawnPointArray[0] = activeHealthObj.transform.Find("SpawnPoint1").gameObject;
            activeCoinSpawnPointArray[1] = activeHealthObj.transform.Find("SpawnPoint2").gameObject;
            activeCoinSpawnPointArray[2] = activeHealthObj.transform.Find("SpawnPoint3").gameObject;
            activeCoinSpawnPointArray[3] = activeHealthObj.transform.Find("SpawnPoint4").gameObject;

            playerProtection = gameObject.transform.Find("PlayerProtection").gameObject;

            // Creates playerHealthMax + 1 = 4 coins, one per spawn point, all parented to this
            // player.
            for (int i = 0; i < playerHealthMax + 1; i++)
            {
                activeCoinArray[i] = Instantiate(activeCoin, activeCoinSpawnPointArray[i].transform.position, activeCoinSpawnPointArray[i].transform.rotation, gameObject.transform);
                activeCoinArray[i].GetComponent<PlayerCoin>().playerId = playerId;
            }
            playerProtection.SetActive(false);
            // Only three coins show at first; the fourth slot stays hidden unless level 3 uses it.
            activeCoinArray[playerHealthMax].gameObject.SetActive(false);
        }

        private void FixedUpdate()
        {
            if (CommonValues.getGameState() == CommonValues.State.INIT)
            {
                // remove a coin at the beginning for the hard version
                if (CommonValues.GameLevel == 3)
                {
                    // Level 3 swaps slot 0 for slot 3, so the three visible coins sit in slots 1
                    // to 3. Repeating this on every INIT step gives the same result.
                    activeCoinArray[0].gameObject.SetActive(false);
                    activeCoinArray[playerHealthMax].gameObject.SetActive(true);
                }

            }
            else if (CommonValues.getGameState() == CommonValues.State.PLAY)
            {
                // One Hit will takes one second until the next can be taken
                colliderDebounceTime -= Time.deltaTime;

                // One Hit will takes half a second until the next can be taken
                collisionDebounceTime -= Time.deltaTime;

                // When player modifier slot 3 is zero, a shield can be earned. At the third round
                // after the last check, if health still equals the value recorded then and is
                // above zero, the shield turns on and a pop-up is queued; either way the baseline
                // is updated. Example: baseline at round 0 with health 3. Still at 3 at round 3
                // gives a shield, which turns off at round 4, and the next check comes at round 7.
                if (CommonValues.iPlayerModStateArray[3] == 0)
                {
                    if (currentLouiseRounds + 3 == CommonValues.iLouiseRounds && masterOfProtection == false)
                    {
                        if (playerHealthStart == playerHealth && playerHealth != 0)
                        {
                            masterOfProtection = true;
                            playerProtection.SetActive(true);

                            CanvasScenelessController.popUpStruct popUp = new CanvasScenelessController.popUpStruct();
                            popUp.color = CommonValues.PlayerParameterArray[playerId - 1].color;
                            popUp.name = CommonValues.PlayerParameterArray[playerId - 1].name;
                            popUp.view = CommonValues.fPlayerViewpointArray[playerId - 1];
                            if (CommonValues.bGermanLanguage)
                            {
                                popUp.message = "IST FÜR EINE RUNDE GESCHÜTZT !";
                            }
                            else
                            {
                                popUp.message = "IS PROTECTED FOR ONE ROUND !";
                            }
                            // The lock keeps this Add from running at the same time as any other
                            // code that locks the same list.
                            lock (canvasScenelessController.popUpList)
                            {
                                canvasScenelessController.popUpList.Add(popUp);
                            }
                        }

                        playerHealthStart = playerHealth;
                        currentLouiseRounds = CommonValues.iLouiseRounds;
                    }

                    if (currentLouiseRounds + 1 == CommonValues.iLouiseRounds && masterOfProtection == true)
                    {
                        masterOfProtection = false;
                        playerProtection.SetActive(false);
                        currentLouiseRounds = CommonValues.iLouiseRounds;
                    }
                }

                // accumulate the active coins to player is dead
                if (CommonValues.GameLevel == 0)
                {
                    // Counts the coins still at or above height 4; a coin below that counts as
                    // fallen. When none are left, health is forced to 1 so that TakeDamage with
                    // PlayerDead drops it to 0. If the debounce has not expired, that call does
                    // nothing and the check repeats on the next step.
                    int accumulateCoin = playerHealthMax + 1;
                    for (int i = 0; i < playerHealthMax + 1; i++)
                    {
                        if (activeCoinArray[i].gameObject.transform.position.y < 4)
                        {
                            accumulateCoin--;
                        }
                    }

                    if (accumulateCoin <= 0 && playerHealth > 0)
                    {
                        playerHealth = 1;
                        TakeDamage(playerId, "PlayerDead");
                    }
                }
            }
        }

        public void TakeDamage(int player_id, string object_name)
        {
            // Level 0 rules: only a name containing Ground or PlayerDead costs a life. Any other
            // accepted contact just plays a sound, but it still restarts the half-second debounce
            // and so can delay a ground loss.
            if (CommonValues.GameLevel == 0)
            {
                // One Hit will takes half a second until the next can be taken
                if (playerId == player_id && playerHealth > 0 && collisionDebounceTime < 0f)
                {
                    collisionDebounceTime = 0.5f;

                    if (object_name.Contains("Ground") || object_name.Contains("PlayerDead"))
                    {
                        playerHealth--;
                        CommonValues.PlayerParameterArray[playerId - 1].lives = playerHealth;

                        // Louise gets the Classic_Victory trigger while lives remain and
                        // Classic_Happy when the last one goes, and LouiseAnimator answers
                        // Classic_Happy with a laugh.
                        if (playerHealth > 0)
                        {
                            louiseAnimator = FindFirstObjectByType<LouiseAnimator>();
                            louiseAnimator.SetAnimation("Classic_Victory");
                        }
                        else
                        {
                            louiseAnimator = FindFirstObjectByType<LouiseAnimator>();
                            louiseAnimator.SetAnimation("Classic_Happy");
                        }
                    }
                    else if (!audioArray[1].isPlaying)
                    {
                        // The disappear sound goes to audio source 1, or to source 2 when source 1
                        // is still playing, so two quick losses both stay audible.
                        audioArray[1].Stop();
                        audioArray[1].clip = soundCoinDisappear[CommonValues.GameLevel];
                        audioArray[1].volume = 0.5f;
                        audioArray[1].Play();
                    }
                    else
                    {
                        audioArray[2].Stop();
                        audioArray[2].clip = soundCoinDisappear[CommonValues.GameLevel];
                        audioArray[2].volume = 0.5f;
                        audioArray[2].Play();
                    }
                }
            }
            else
            {
                // On other levels every forwarded contact, Louise or Ground, costs one life, with
                // a one-second debounce.
                if (playerId == player_id && playerHealth > 0 && colliderDebounceTime < 0f)
                {
                    // The decremented health becomes the index of the coin to hide (one slot
                    // higher on level 3, which shows slots 1 to 3), so coins disappear from the
                    // highest slot down.
                    playerHealth--;
                    colliderDebounceTime = 1f;
                    CommonValues.PlayerParameterArray[playerId - 1].lives = playerHealth;

                    activeCoinArray[CommonValues.GameLevel == 3 ? playerHealth + 1 : playerHealth].gameObject.SetActive(false);

                    if (!audioArray[1].isPlaying)
                    {
                        audioArray[1].Stop();
                        audioArray[1].clip = soundCoinDisappear[CommonValues.GameLevel];
                        audioArray[1].volume = 0.5f;
                        audioArray[1].Play();
                    }
                    else
                    {
                        audioArray[2].Stop();
                        audioArray[2].clip = soundCoinDisappear[CommonValues.GameLevel];
                        audioArray[2].volume = 0.5f;
                        audioArray[2].Play();
                    }
                }
            }

            // This runs for every call, including those filtered out above. OnDeath acts only
            // while the player's state is 1, so a death is recorded once and never after game
            // over.
            if (playerHealth <= 0 && CommonValues.getGameState() != CommonValues.State.GAMEOVER)
            {
                OnDeath();
            }
        }

        void OnColliderEvent(Collider collider, int player_id)
        {
            // Trigger contacts count only during PLAY and only with objects whose names contain
            // Louise or Ground; collision contacts below count only with Louise.
            if (CommonValues.getGameState() == CommonValues.State.PLAY)
            {
                if (collider.gameObject.name.Contains("Louise"))
                {
                    TakeDamage(player_id, collider.gameObject.name);
                }
                else if (collider.gameObject.name.Contains("Ground"))
                {
                    TakeDamage(player_id, collider.gameObject.name);
                }
            }
        }

        void OnCollisionEvent(Collision collision, int player_id)
        {
            if (CommonValues.getGameState() == CommonValues.State.PLAY &&
            collision.gameObject.name.Contains("Louise"))
            {
                TakeDamage(player_id, collision.gameObject.name);
            }
        }

        private void OnDeath()
        {
            // State 1 marks a living player, and setting it to 0 makes any later call do nothing.
            if (CommonValues.PlayerParameterArray[playerId - 1].state == 1)
            {
                CommonValues.PlayerParameterArray[playerId - 1].state = 0;
                // Earlier deaths score less. With four participants, the first to die adds 0 to
                // the score and gets ranking_last_game 4; the second adds 1 and gets 3.
                CommonValues.PlayerParameterArray[playerId - 1].score = CommonValues.PlayerParameterArray[playerId - 1].score + CommonValues.iNumberOfDeaths;
                CommonValues.PlayerParameterArray[playerId - 1].death_ranking = CommonValues.iNumberOfDeaths;
                CommonValues.PlayerParameterArray[playerId - 1].ranking_last_game = CommonValues.NumberOfPlayers + CommonValues.NumberOfBots - CommonValues.iNumberOfDeaths;
                CommonValues.iNumberOfDeaths++;
                if (CommonValues.GameMode == 2)
                {
                    // In team mode, the team at index team - 1 loses one active member.
                    CommonValues.TeamParameterArray[CommonValues.PlayerParameterArray[playerId - 1].team - 1].active_member -= 1;
                }
            }
        }
    }
}
