/*
 * Builds each scene's objects in code when SceneManager comes to load it, and sets the game
 * scripts' fields to one another and to their parts. Make, Part, Label, Box and Hidden are small
 * builders that each return what they made, so one expression can create an object, add a
 * component and assign it to a field. Any build index below 2 gives the menu, which is the options
 * panel and a slider. Every other index gives the same level: two road stretches, five coins, the
 * player with its trails and ragdoll, two rivals, a finish line at z 300, progress bars, a camera
 * and the HUD.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

/// <summary>
/// Unity's part: builds each scene's objects and wires their fields as the inspector would.
/// Build indexes 0 and 1 are the menu, 2 and up the levels, all alike. No art and no sound files.
/// </summary>
public static class Scenes {

    public static void Build(int buildIndex) {
        // Every index below 2, negatives included, builds the menu, and every other index builds
        // the identical level.
        if (buildIndex < 2) {
            Options();
            // The slider runs from 0 to 100 and starts halfway at 50, and sliderFlux is handed
            // that same Slider through theSlider.
            Slider slider = Make("menuSlider", Vector3.zero).AddComponent<Slider>();
            slider.maxValue = 100;
            slider.value = 50;
            slider.gameObject.AddComponent<sliderFlux>().theSlider = slider;
        }
        else {
            Level();
        }
    }

    static GameObject Make(string name, Vector3 localPosition, Transform parent = null) {
        GameObject made = new GameObject(name);
        // Parenting comes before localPosition, so the given position is measured from the parent,
        // and with worldPositionStays false the move itself changes nothing. A null parent leaves
        // the object at the root, where local and world positions are equal.
        made.transform.SetParent(parent, false);
        made.transform.localPosition = localPosition;
        return made;
    }

    static T Part<T>(string name, Transform parent) where T : Component, new() {
        // Each part gets its own child object at the parent's origin, so a lookup by object name
        // finds it, and Host.Print lists it under that name.
        return Make(name, Vector3.zero, parent).AddComponent<T>();
    }

    static Text Label(string name, string text, Transform parent = null) {
        Text label = Part<Text>(name, parent);
        label.text = text;
        return label;
    }

    static void Box(GameObject owner, Vector3 size, float centerY, bool isTrigger) {
        BoxCollider box = owner.AddComponent<BoxCollider>();
        box.size = size;
        // centerY shifts the box up from the object's position. A box of height h with centerY h/2
        // has its bottom at the object, and one with -h/2 has its top there.
        box.center = new Vector3(0, centerY, 0);
        box.isTrigger = isTrigger;
    }

    static GameObject Hidden(GameObject panel) {
        // Returns the same object, so a deactivated object can be made and assigned in one
        // expression. Its children keep activeSelf but are inactive in the hierarchy.
        panel.SetActive(false);
        return panel;
    }

    static void Options() {
        // Each ON and OFF label pair shares one name, vibrateButton or soundButton, so a Find or a
        // printout by name cannot tell them apart, and all four start active.
        GameObject panel = Make("options", Vector3.zero);
        optionsMenu options = panel.AddComponent<optionsMenu>();
        // The mainCamera field gets the panel's own AudioListener, and no camera object exists in
        // the menu scene.
        options.mainCamera = panel.AddComponent<AudioListener>();
        options.vibON = Label("vibrateButton", "Vibration ON", panel.transform).gameObject;
        options.vibOFF = Label("vibrateButton", "Vibration OFF", panel.transform).gameObject;
        options.soundON = Label("soundButton", "Sound ON", panel.transform).gameObject;
        options.soundOFF = Label("soundButton", "Sound OFF", panel.transform).gameObject;
    }

    // A solid stretch from z to z with its top at top, and the grounded trigger on it.
    static void Road(string name, float top, float fromZ, float toZ) {
        Vector3 middle = new Vector3(0, top, (fromZ + toZ) / 2);
        // The solid box is 2 high and centred 1 below middle, so it spans top-2 to top. For road1
        // (top 12, z -20 to 60) the middle is at z 20, the box covers y 10 to 12, and it is 80
        // long and 60 wide.
        Box(Make(name, middle), new Vector3(60, 2, toZ - fromZ), -1, false);
        GameObject ground = Make(name + "Top", middle);
        // The trigger sits on that surface: 1 high and centred 0.5 above middle, it spans top to
        // top+1, the layer a rider's bottom is in while on the road.
        Box(ground, new Vector3(60, 1, toZ - fromZ), 0.5f, true);
        ground.AddComponent<grounded>();
    }

    static Transform Rider(string name, string tag, float x) {
        // Riders start at y 12, road1's top, and their box (1.5 high, centred 0.75 up) has its
        // bottom at the object, so they stand on the raised stretch.
        GameObject rider = Make(name, new Vector3(x, 12, 0));
        rider.tag = tag;
        rider.AddComponent<Rigidbody>();
        // Only a rival's box is a trigger, while the player's box is solid.
        Box(rider, new Vector3(1, 1.5f, 2), 0.75f, tag == "Enemy");
        return rider.transform;
    }

    static void Level() {
        // A raised first stretch, a drop of 12 to the lower one, and the line at z 300.
        Road("road1", 12, -20, 60);
        // road2 starts where road1 ends at z 60, with its top 12 lower, and runs past the finish
        // line at 300 to z 400.
        Road("road2", 0, 60, 400);
        foreach (float z in new float[] { 20, 35, 50, 120, 160 }) {
            // Coins before z 60 float at y 13, one above road1's top, and later ones at y 1, one
            // above road2's top. For example, z 50 gives (0, 13, 50) and z 120 gives (0, 1, 120).
            GameObject coin = Make("coin", new Vector3(0, z < 60 ? 13 : 1, z));
            Box(coin, new Vector3(2, 2, 1), 0, true);
            coin.AddComponent<AudioSource>();
            coin.AddComponent<ParticleSystem>();
            coin.AddComponent<MeshRenderer>();
            // Each coin gets its own clip named pickup, separate from the bike's coin clip.
            coin.AddComponent<coinScript>().soundPickup = new AudioClip { name = "pickup" };
        }

        // The player is at x 0, between rivals at -3 and 3, all starting at z 0.
        Transform player = Rider("Player", "Player", 0);
        bikeForwardV2 bike = player.gameObject.AddComponent<bikeForwardV2>();
        bike.myRigidbody = player.GetComponent<Rigidbody>();
        bike.theAnimator = player.gameObject.AddComponent<Animator>();
        player.gameObject.AddComponent<AudioSource>();
        player.gameObject.AddComponent<NavMeshAgent>();
        // The pivot is a child half a unit up, and the ragdoll rider is built under it, so both
        // follow the player's transform.
        bike.pivot = Make("pivot", new Vector3(0, 0.5f, 0), player).transform;
        bike.boostTrail1 = Part<TrailRenderer>("boostTrail1", player);
        bike.boostTrail2 = Part<TrailRenderer>("boostTrail2", player);
        bike.boostTrail3 = Part<TrailRenderer>("boostTrail3", player);
        bike.coinSystem = Part<ParticleSystem>("coinSystem", player);
        bike.confettiSystem = Part<ParticleSystem>("confettiSystem", player);
        bike.crashedUI = Hidden(Make("crashedUI", Vector3.zero));
        Label("crashedText", "", bike.crashedUI.transform);
        bike.boostSound = new AudioClip { name = "boost" };
        bike.coinGet = new AudioClip { name = "coin" };
        bike.ragdoll = Part<ragdollEffect>("rider", bike.pivot);
        bike.ragdoll.theAnimator = bike.ragdoll.gameObject.AddComponent<Animator>();
        // The limbs start kinematic, so they stay put until ragdollEffect.Ragdoll clears
        // isKinematic on a crash.
        bike.ragdoll.limbs = new[] { Part<Rigidbody>("arm", bike.ragdoll.transform), Part<Rigidbody>("leg", bike.ragdoll.transform) };
        foreach (Rigidbody limb in bike.ragdoll.limbs) {
            limb.isKinematic = true;
        }
        foreach (string wind in new[] { "wind1", "wind2" }) {
            // Both wind trails are children of the player, and Host.Print reports them through the
            // static windTrails.canPlay.
            Part<TrailRenderer>(wind, player).gameObject.AddComponent<windTrails>();
        }

        // One rival faster and one slower than the player's maxSpeed of 20.
        Transform[] racers = { player, Rider("Rival1", "Enemy", -3), Rider("Rival2", "Enemy", 3) };
        // Index 0 of racers is the player, and finishLine's racersText and theCrown are filled at
        // the same indexes below.
        racers[1].gameObject.AddComponent<AIcyclist>().speed = 21;
        racers[2].gameObject.AddComponent<AIcyclist>().speed = 16;

        // One object carries both bar scripts, and the Image and Slider they drive are added to it
        // further down, where both scripts are wired.
        GameObject bars = Make("progressBar", Vector3.zero);
        levelMover mover = bars.AddComponent<levelMover>();
        progress_bar2 slider = bars.AddComponent<progress_bar2>();

        GameObject line = Make("finishLine", new Vector3(0, 0, 300));
        // The finish box is 60 wide and 10 high, centred 5 up, so it spans y 0 to 10 above road2's
        // top at z 300.
        Box(line, new Vector3(60, 10, 1), 5, true);
        line.AddComponent<AudioSource>();
        finishLine finish = line.AddComponent<finishLine>();
        finish.goalPoint = line.transform;
        finish.progressBar = bars;
        finish.winnerUI = Hidden(Make("winnerUI", Vector3.zero));
        finish.winLoseStatus = Label("winLoseStatus", "", finish.winnerUI.transform);
        // Continue and Retry start hidden inside the already hidden winnerUI, so each needs itself
        // and winnerUI active to show.
        finish.contButton = Hidden(Label("continueButton", "Continue", finish.winnerUI.transform).gameObject);
        finish.retryButton = Hidden(Label("retryButton", "Retry", finish.winnerUI.transform).gameObject);
        finish.racers = racers;
        finish.racersText = new Text[racers.Length];
        finish.theCrown = new Transform[racers.Length];
        for (int i = 0; i < racers.Length; i++) {
            // Labels are named after their racer, for example "Rival1 place" and "Rival1 crown",
            // and move with it as its children.
            finish.racersText[i] = Label(racers[i].gameObject.name + " place", "", racers[i]);
            finish.theCrown[i] = Hidden(Label(racers[i].gameObject.name + " crown", "crown", racers[i]).gameObject).transform;
        }
        finish.placementNotify = Label("yourPlace", "");

        // Against the player's start at (0, 12, 0), the camera sits 6 to the right, 5 up and 10
        // behind.
        GameObject view = Make("Main Camera", new Vector3(6, 17, -10));
        view.tag = "MainCamera";
        view.AddComponent<Camera>();
        lookCamera look = view.AddComponent<lookCamera>();
        look.theBike = bike;
        look.cyclist = player;
        look.finishLine = finish;
        // Camera and bike hold each other: lookCamera gets the bike, and the bike gets lookCamera
        // as ourCamera.
        bike.ourCamera = look;

        mover.progressBar = bars.AddComponent<Image>();
        slider.progressBar = bars.AddComponent<Slider>();
        // Both bars measure the same player against the same finish line transform.
        mover.cyclist = slider.cyclist = player;
        mover.finishLine = slider.finishLine = line.transform;

        GameObject hud = Make("hud", Vector3.zero);
        coinAndLevelUpdate update = hud.AddComponent<coinAndLevelUpdate>();
        update.coins = Label("coins", "", hud.transform);
        update.levelText = Label("level", "", hud.transform);
        Label("levelNumber", "").gameObject.AddComponent<notifyLevel>();
        countdownTimer countdown = Label("countdown", "").gameObject.AddComponent<countdownTimer>();
        countdown.countText = countdown.GetComponent<Text>();
        countdown.gameObject.AddComponent<AudioSource>();
        countdown.soundBeep = new AudioClip { name = "beep" };
        countdown.soundWhistle = new AudioClip { name = "whistle" };
        GameObject pinned = Make("pinnedImage", Vector3.zero);
        pinned.AddComponent<Image>();
        pinned.AddComponent<uI_Adjust>();
        // The sign stands at y 14, two above road1's top, at z 55, five short of the drop at z 60.
        Label("sign", "Big drop ahead!").gameObject.AddComponent<faceTheCamera>().transform.position = new Vector3(10, 14, 55);
        // The options panel is built in the level as well as in the menu.
        Options();
    }
}
