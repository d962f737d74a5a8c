/*
 * Builds the objects every scene starts with: an audio manager with its clip sets and four
 * sources, the sceneless canvas whose panels are wired to one controller, a network object holding
 * Netcode's manager and transport, a store manager, and the scene's EventSystem. Shared calls the
 * two private builders first, then creates the other objects itself.
 */
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The objects every scene holds: those that keep themselves across scenes (a later
    /// copy destroys itself in Awake) and the scene's EventSystem.</summary>
    internal static void Shared()
    {
        AudioManagerObject();
        CanvasScenelessObject();

        // The three network components share one GameObject, so a GetComponent call from any of
        // them finds the others.
        GameObject network = Obj("NetworkManager");
        network.AddComponent<NetcodeManager>();
        network.AddComponent<NetworkManager>();
        network.AddComponent<UnityTransport>();

        Obj("StoreManager").AddComponent<StoreManager>();

        GameObject eventSystem = Obj("EventSystem");
        // Without an EventSystem and an input module, the canvas buttons and fields get no clicks
        // or typing.
        eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<StandaloneInputModule>();
    }

    private static void AudioManagerObject()
    {
        GameObject go = Obj("AudioManager");
        AudioManager audio = go.AddComponent<AudioManager>();
        audio.GameMenuMusic = new[] { Clip("MenuMusic", 120f), Clip("GarageMusic", 120f), Clip("VictoryMusic", 60f) };
        audio.GameMusic = new[] { Clip("ClassicMusic", 120f), Clip("FarmMusic", 120f), Clip("MedievalMusic", 120f), Clip("MeadowMusic", 120f) };
        audio.GameAmbience = new[] { Clip("ClassicAmbience", 60f), Clip("FarmAmbience", 60f), Clip("MedievalAmbience", 60f), Clip("MeadowAmbience", 60f) };
        audio.GameInfoApear = Clip("GameInfoApear", 0.5f);
        audio.GameInfoDisapear = Clip("GameInfoDisapear", 0.5f);
        audio.LightsOn = Clip("LightsOn");
        audio.GaragePurchase = Clip("GaragePurchase");
        audio.GarageEnvironment = Clip("GarageEnvironment", 60f);
        audio.Firework = Clip("Firework", 2f);
        audio.Whistle = Clip("Whistle", 0.5f);
        // Music, interface sounds, ambience and effects; each starts with a clip and silent.
        audio.AudioSourceArray = new AudioSource[4];
        // Entry i becomes the first clip of source i, so the first menu track goes to the music
        // source and the whistle to the effects source.
        AudioClip[] first = { audio.GameMenuMusic[0], audio.GameInfoApear, audio.GarageEnvironment, audio.Whistle };
        // The bound 4 must match the lengths of both AudioSourceArray and first.
        for (int i = 0; i < 4; i++)
        {
            // Every source is the same component type on one object, so only its place in the
            // array tells them apart.
            audio.AudioSourceArray[i] = go.AddComponent<AudioSource>();
            audio.AudioSourceArray[i].clip = first[i];
        }
    }

    private static void CanvasScenelessObject()
    {
        GameObject canvas = Ui("CanvasSceneless");
        canvas.AddComponent<Canvas>();
        CanvasScenelessController controller = canvas.AddComponent<CanvasScenelessController>();
        Animator animator = canvas.AddComponent<Animator>();

        GameObject currency = Ui("CurrencyPanel", canvas.transform);
        Label("PlayerName", currency.transform);
        Label("Text", currency.transform);

        GameObject login = Ui("LoginPanel", canvas.transform);
        // The typed value is discarded; the lambda only calls the controller's guideline check.
        Field("LoginName", login.transform, "PLAYER NAME", _ => controller.NameGuidelines());
        Field("LoginPassword", login.transform, "PASSWORD", _ => controller.PasswordGuidelines());
        Label("Message", login.transform);
        Btn("OnlineButton", login.transform, controller.ClickOnlineLoginButton, "ONLINE");
        Btn("OfflineButton", login.transform, controller.ClickOfflineLoginButton, "OFFLINE");

        GameObject purchase = Ui("PurchasePanel", canvas.transform, false);
        Label("Message", purchase.transform);
        Btn("OkButton", purchase.transform, controller.ConfirmPurchase, "OK");
        Btn("CancelButton", purchase.transform, controller.CancelPurchase, "CANCEL");

        GameObject instruction = Ui("InstructionPanel", canvas.transform);
        Label("Name", instruction.transform);
        Label("And", instruction.transform);
        Label("Name2", instruction.transform);
        Label("Message", instruction.transform);
        // The popup animation shows the instruction panel for three seconds.
        StandIn.Engine.AddAnimatorState(animator, "Hidden", 0f, null, new ActiveOnEnter { target = instruction });
        StandIn.Engine.AddAnimatorState(animator, "PopUp", 3f, "Hidden", new ActiveOnEnter { target = instruction, active = true });

        // The controller reaches its panels only through these four fields.
        controller.canvasObjectCurrency = currency;
        controller.canvasObjectLogin = login;
        controller.canvasObjectPurchase = purchase;
        controller.canvasObjectInstruction = instruction;
    }
}
