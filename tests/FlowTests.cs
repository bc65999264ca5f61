/*
 * Drives the game's flows end to end through simulated frames and player input, checking the
 * menus, zone loading, doors, pause, game over, saves, events and music. Each test starts its
 * scene with SceneManager, a new game or a registered room, then advances time with Host.RunFrame
 * or RunFrames and checks scene state, SaveData, SharedData and the AudioManager's source. Many
 * steps need a set number of frames: a scene loads one frame after it is requested, and a contact
 * needs two frames to take effect. The timing checks work only if 50 frames make one second of
 * game time, which the save and clock tests rely on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's flow: title menu, zone, rooms and doors, pause, game over, checkpoint, saves, scene
/// events, win screens and music.
/// </summary>
public class FlowTests : GameTest
{
    /// <summary>
    /// Music is read from the AudioSource on the object named AudioManager, so a scene without that
    /// object makes this fail instead of returning null.
    /// </summary>
    private static AudioSource Music()
    {
        return GameObject.Find("AudioManager").GetComponent<AudioSource>();
    }

    /// <summary>
    /// Returns the room the game treats as current, which differs from the active scene inside a
    /// zone: there the active scene stays Zone_Demo while this returns Salle1.
    /// </summary>
    private static string Room()
    {
        return SharedData.GetInstance().GetTrueSceneName();
    }

    /// <summary>
    /// Music changes take an object carrying an AudioSource, not a bare clip, so the clip is named
    /// after the object and the tests can check music by clip name.
    /// </summary>
    private static GameObject MusicObj(string name)
    {
        GameObject obj = new GameObject(name);
        obj.AddComponent<AudioSource>().clip = new AudioClip(name, 10f);
        return obj;
    }

    // Le joueur touche l'objet
    private static void Touch(GameObject target)
    {
        // Moves the player straight onto the target, then runs two frames so the contact is
        // detected and its effect is applied before the caller checks anything.
        Player().transform.position = target.transform.position;
        Host.RunFrames(2);
    }

    private static void Title()
    {
        // Loads the title scene and waits two frames so the menu and its music are set up.
        SceneManager.LoadSceneAsync("Titre");
        Host.RunFrames(2);
    }

    [Fact]
    public void TitleMenuMusicSelectionNewGameAndExit()
    {
        Title();
        // No slot 1 save exists at this point, so the title shows no Continue button. The next
        // test saves slot 1 and the button appears.
        Assert.Equal("theme_titre", Music().clip.name);
        Assert.Null(GameObject.Find("Continue"));
        MenuScript menu = Object.FindObjectsOfType<MenuScript>()[0];
        List<AudioClip> sounds = menu.GetComponent<AudioSource>().oneShots;

        // Le bouton choisi sonne ; après un clic dans le vide la sélection revient, sans son
        menu.PlaySelectedSound();
        // A second call for the same selection makes no sound, so the list still holds one clip.
        // After the selection is restored it stays at one, and only the call after that raises it
        // to 2.
        menu.PlaySelectedSound();
        Assert.Equal("selection", Assert.Single(sounds).name);
        EventSystem.current.SetSelectedGameObject(null);
        Host.RunFrame();
        Assert.Equal("NewGame", EventSystem.current.currentSelectedGameObject.name);
        menu.PlaySelectedSound();
        Assert.Single(sounds);
        menu.PlaySelectedSound();
        Assert.Equal(2, sounds.Count);

        menu.ExitGame();
        Assert.True(Application.quitRequested);
        // An event is added before the new game so the check below shows that starting a new game
        // clears the saved events.
        SaveData.getInstance().events.Add(GameEvent.demoTrigger1);
        Program.Play("new");
        Assert.Equal("Zone_Demo", SceneManager.GetActiveScene().name);
        Assert.Equal("Salle1", Room());
        Assert.Empty(SaveData.getInstance().events);
    }

    [Fact]
    public void ContinueFollowsSlot1AndMissingSlotChangesNothing()
    {
        SaveData save = SaveData.getInstance();
        save.startRoom = "Salle2";
        save.events.Add(GameEvent.demoTrigger1);
        SaveData.Save(save, 1);
        SaveData.Reset();
        SaveData.getInstance().events.Add(GameEvent.demoTrigger2);
        // Slot 4 was never saved, so this load leaves the in-memory data as it was, with only
        // demoTrigger2.
        SaveData.Load(4);
        Assert.Equal(new[] { GameEvent.demoTrigger2 }, SaveData.getInstance().events);

        Title();
        Assert.NotNull(GameObject.Find("Continue"));
        Program.Play("continue");
        Assert.Equal("Salle2", Room());
        Assert.Equal(new[] { GameEvent.demoTrigger1 }, SaveData.getInstance().events);
        // Continue loads slot 1, with its room and events, and places the player at the room's
        // default point, x = 3.
        Assert.Equal(3f, Player().transform.position.x);
    }

    [Fact]
    public void ZoneLoadsRoomsHiddenGrowsBarThenShowsStartRoom()
    {
        SaveData.getInstance().startRoom = "Salle3";
        SceneManager.LoadSceneAsync("Zone_Demo");
        Host.RunFrame();
        Transform bar = GameObject.Find("Barre").transform;
        List<float> sizes = new List<float>();
        // The handler is added after the zone's first frame, so it records the bar width when each
        // room scene finishes loading. Three rooms give 0, 1/3 and 2/3, and the bar ends at 1 once
        // all are in.
        SceneManager.sceneLoaded += (scene, mode) => sizes.Add(bar.localScale.x);
        Host.RunFrames(3);

        Assert.Equal(new[] { 0f, 1 / 3f, 2 / 3f }, sizes);
        Assert.Equal(1f, bar.localScale.x);
        Assert.Equal("Salle3", Room());
        Assert.True(SceneManager.GetSceneByName("Salle3").GetRootGameObjects()[0].activeSelf);
        // Every room is loaded, but only the start room's root stays active.
        Assert.False(SceneManager.GetSceneByName("Salle1").GetRootGameObjects()[0].activeSelf);
        Assert.Null(GameObject.Find("Image"));
        Assert.True(SharedData.GetInstance().mapCamera.enabled);
        Assert.NotNull(GameObject.Find("Salle3").GetComponent<RoomMapScript>());
        // GameObject.Find skips inactive objects, so the hidden Salle1 has no map object to
        // return.
        Assert.Null(GameObject.Find("Salle1"));
        Assert.True(SaveData.startTime > 0);
    }

    [Fact]
    public void SavedStartRoomOutsideZoneKeepsDefaultRoom()
    {
        SaveData.getInstance().startRoom = "Salle9";
        SceneManager.LoadSceneAsync("Zone_Demo");
        // Five frames give the zone time to load all of its rooms. The start room Salle9 is not
        // one of them, so the default room stays.
        Host.RunFrames(5);
        Assert.Equal("Salle1", Room());
    }

    [Fact]
    public void RoomSpawnAtEntryWithOffsetCameraLifeAndMusic()
    {
        SharedData data = new GameObject("SharedData").AddComponent<SharedData>();
        // Salle2 is set first and Salle1 second, so the room loaded below is entered with Salle2
        // as the room just left. The spawn point and the 0.5 shift are checked through the player
        // position asserted below.
        data.SetSceneName("Salle2");
        data.SetSceneName("Salle1");
        data.SetDeltaPosition(0.5f, false);
        SceneManager.LoadSceneAsync("Salle1", LoadSceneMode.Additive);
        Host.RunFrame();

        Assert.Equal(new Vector3(34f, 3f, 0), Player().transform.position);
        GameObject camera = GameObject.FindWithTag("MainCamera");
        Assert.Equal(new Vector2(36f, 12f), camera.GetComponent<CameraScript>().mapSize);
        Assert.Equal(new Vector3(34f, 6.5f, -10f), camera.transform.position);
        // The life display is put under the main camera so it moves with the view.
        Assert.Equal(camera.transform, GameObject.FindWithTag("LifeUI").transform.parent);
        Assert.Equal("theme_salles", Music().clip.name);
        Assert.True(Music().isPlaying);
    }

    [Fact]
    public void DoorInZoneHidesOldRoomAndResetsNewOne()
    {
        StartNewGame();
        Scene salle2 = SceneManager.GetSceneByName("Salle2");
        GameObject scarab = salle2.GetRootGameObjects()[0].transform.Find("Scarabee").gameObject;
        scarab.SetActive(false);
        // This point lies on the door from Salle1 to Salle2. The scarab in Salle2 was turned off
        // first so the test can see that the room is reset when the player enters it.
        Player().transform.position = new Vector3(35f, 2f, 0);
        Host.RunFrames(2);

        Assert.Equal("Salle2", Room());
        Assert.Equal("Salle2", SaveData.getInstance().startRoom);
        Assert.False(SceneManager.GetSceneByName("Salle1").GetRootGameObjects()[0].activeSelf);
        Assert.True(scarab.activeSelf);
        Assert.False(SharedData.GetInstance().blackScreenCamera.enabled);
        Assert.True(SharedData.GetInstance().mapCamera.enabled);
        Assert.Equal(1.5f, Player().transform.position.x);
        // The height may drift by up to 0.1 because physics moves the player during the two
        // frames.
        Assert.Equal(2f, Player().transform.position.y, 0.1f);
    }

    // Salle seule (sans zone) : une trappe large vers B (la porte haute est dans la zone)
    [Fact]
    public void DoorWithoutZoneLoadsNextRoomWithOffsetOnWideDoor()
    {
        Host.RegisterScene("A", () =>
        {
            GameObject root = Scenes.RoomRoot("A", null);
            // The door is placed at (10, 8). Its wider size lets the player enter it away from its
            // centre, and that sideways offset is carried into the next room.
            Scenes.Door(root, "Trappe", "B", 10f, 8f, 4f, 1f);
            Scenes.Entry(root, "B", 2f, 3f);
        });
        Host.RegisterScene("B", () =>
        {
            GameObject root = Scenes.RoomRoot("B", null);
            Scenes.Entry(root, "A", 10f, 1.75f);
        });
        SceneManager.LoadSceneAsync("A");
        Host.RunFrame();
        // The player enters 1 unit right of the door's x of 10. Room B's entry for A is at x 10,
        // so the player arrives at 10 + 1 = 11.
        Player().transform.position = new Vector3(11f, 8f, 0);
        Host.RunFrames(2);

        Assert.Equal("B", SaveData.getInstance().startRoom);
        Assert.Equal(11f, Player().transform.position.x);
        // Outside a zone the old room is unloaded, leaving only B's room root.
        Assert.Single(GameObject.FindGameObjectsWithTag("RoomRoot"));
        Assert.True(SceneManager.GetSceneByName("B").isLoaded);
        Assert.False(SharedData.GetInstance().blackScreenCamera.enabled);
    }

    [Fact]
    public void PauseHelpMapAndReloadFromSlot1()
    {
        StartNewGame();
        SaveData.getInstance().startRoom = "Salle3";
        // Slot 1 now holds Salle3, so the reload further down must come back to that room and not
        // to the current one.
        SaveData.Save(SaveData.getInstance(), 1);
        Program.Play("cancel");
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.FindWithTag("PauseLayout"));
        Program.Play("help");
        Assert.Null(GameObject.FindWithTag("PauseLayout"));
        Assert.NotNull(GameObject.FindWithTag("HelpLayout"));
        Program.Play("back");
        Assert.NotNull(GameObject.FindWithTag("PauseLayout"));
        Program.Play("cancel");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.FindWithTag("PauseLayout"));
        // The pause menu can be closed either by cancel or by its resume action, and both bring
        // time back to 1.
        Program.Play("cancel");
        Program.Play("resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.FindWithTag("PauseLayout"));

        // While the map button is held the map camera is on and the game is frozen. Releasing the
        // button hides the map again.
        Input.SetButton("Map", true);
        Host.RunFrame();
        Assert.True(GameObject.FindWithTag("GeneMapCamera").GetComponent<Camera>().enabled);
        Assert.Equal(0f, Time.timeScale);
        Input.SetButton("Map", false);
        Host.RunFrame();
        Assert.False(GameObject.FindWithTag("GeneMapCamera").GetComponent<Camera>().enabled);

        Program.Play("cancel");
        // Sur le menu de pause, la carte ne s'ouvre pas et la relâcher ne reprend pas le jeu
        Program.Play("map");
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.FindWithTag("PauseLayout"));
        Program.Play("reload");
        Assert.Equal("Salle3", Room());
        Assert.Equal(1f, Time.timeScale);
        // Reloading slot 1 puts the player at the room's default point, x = 3, not where the save
        // was made.
        Assert.Equal(3f, Player().transform.position.x);
        // Contre le mur de Salle3, là où passent les portes de Salle1 et Salle2 : on repart de Salle1
        Program.Play("right:300");
        Program.Play("cancel");
        Program.Play("restart");
        Assert.Equal("Salle1", Room());
        Assert.Equal(3f, Player().transform.position.x);
        // The restart must not log any exception, including the walk into the wall just before it.
        Assert.DoesNotContain(Debug.messages, message => message.StartsWith("Exception"));
        Program.Play("cancel");
        Program.Play("quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void GameOverReloadAndRestart()
    {
        StartNewGame();
        // Touching the door moves the player into Salle2, which makes Salle2 the start room before
        // slot 1 is saved.
        Touch(GameObject.Find("PorteSalle2"));
        SaveData.Save(SaveData.getInstance(), 1);
        GameObject player = Player();
        // 99 damage is more than the 30 hp the player has after a reload, so a single hit ends the
        // game.
        player.GetComponent<PlayerHealthScript>().Damage(99, player);
        Host.RunFrame();
        Assert.NotNull(GameObject.FindWithTag("GameOverLayout"));

        // Rechargement : salle du slot 1, au point par défaut
        Program.Play("reload");
        Assert.Null(GameObject.FindWithTag("GameOverLayout"));
        Assert.Equal("Salle2", Room());
        Assert.Equal(3f, Player().transform.position.x);
        // Reloading restores full health, 30, as well as the saved room.
        Assert.Equal(30, Player().GetComponent<PlayerHealthScript>().hp);

        player = Player();
        player.GetComponent<PlayerHealthScript>().Damage(99, player);
        Host.RunFrame();
        // The game time is set to 50 so the check after Restart shows that a restart sets it back
        // to 0.
        SaveData.getInstance().gameTime = 50f;
        GameOverScript gameOver = Object.FindObjectsOfType<GameOverScript>()[0];
        gameOver.Quit();
        Assert.True(Application.quitRequested);
        gameOver.Restart();
        // Restart sets the session start to the current time at once. The new game's scene then
        // takes two frames to load.
        Assert.Equal(Time.time, SaveData.startTime);
        Host.RunFrames(2);
        Assert.Equal("Salle1", Room());
        Assert.Equal(0f, SaveData.getInstance().gameTime);
    }

    [Fact]
    public void CheckpointRefillsLightsAndSavesRoom()
    {
        StartNewGame();
        Touch(GameObject.Find("PorteSalle2"));
        PlayerHealthScript health = Player().GetComponent<PlayerHealthScript>();
        // The checkpoint must bring hp back from 20 to the full 30.
        health.Damage(10, null);
        GameObject checkpoint = GameObject.Find("Checkpoint");
        Assert.False(checkpoint.GetComponentInChildren<ParticleSystem>().isPlaying);
        Touch(checkpoint);

        Assert.Equal(30, health.hp);
        Assert.True(checkpoint.GetComponentInChildren<Animator>().GetBool("activated"));
        Assert.True(checkpoint.GetComponentInChildren<ParticleSystem>().isPlaying);
        // Clearing memory and then loading slot 1 proves that the checkpoint wrote its room to the
        // save slot and not only to memory.
        SaveData.Reset();
        SaveData.Load(1);
        Assert.Equal("Salle2", SaveData.getInstance().startRoom);
    }

    [Fact]
    public void SaveSlotRoundTripAddsTimeSinceStart()
    {
        SaveData save = SaveData.getInstance();
        save.startRoom = "Salle2";
        save.gameTime = 10f;
        save.events.Add(GameEvent.demoBullDoorOpen);
        save.rooms["Salle1"] = new RoomData { visitee = true, cases = new List<string> { "1,2" } };
        SaveData.startTime = 0;
        // With the start time at 0, 50 frames make one second. Saving adds that second to the game
        // time, so 10 becomes 11.
        Host.RunFrames(50);
        SaveData.Save(save, 2);
        // The first save moves the start time to now, so the second save adds nothing and the game
        // time stays 11.
        SaveData.Save(save, 2);
        Assert.Equal(Time.time, SaveData.startTime);

        SaveData.Reset();
        Assert.Null(SaveData.getInstance().rooms.GetValueOrDefault("Salle1"));
        Assert.Empty(SaveData.getInstance().events);
        Assert.True(SaveData.IsSaveExist(2));
        // Only slot 2 was written in this test, so slot 1 does not exist.
        Assert.False(SaveData.IsSaveExist(1));
        SaveData.Load(2);
        save = SaveData.getInstance();
        Assert.Equal("Salle2", save.startRoom);
        Assert.Equal(11f, save.gameTime, 3);
        Assert.Equal(new[] { GameEvent.demoBullDoorOpen }, save.events);
        Assert.Equal(new[] { "1,2" }, save.rooms["Salle1"].cases);
        Assert.True(save.rooms["Salle1"].visitee);
    }

    private static GameObject TimeText(bool currentTime)
    {
        GameObject text = new GameObject("Temps");
        // The object is built while inactive so currentTime is already set when the script first
        // runs on activation.
        text.SetActive(false);
        text.AddComponent<Text>();
        text.AddComponent<TimeTextScript>().currentTime = currentTime;
        text.SetActive(true);
        return text;
    }

    [Fact]
    public void TimeTextShowsSavedOrCurrentTime()
    {
        SaveData.getInstance().gameTime = 3725f;
        GameObject saved = TimeText(false);
        // After 100 frames, which is 2 seconds, a start time of 1 means one second has passed. The
        // current clock therefore reads 3725 + 1 = 3726 seconds.
        Host.RunFrames(100);
        SaveData.startTime = 1f;
        GameObject current = TimeText(true);
        // The clock that shows current time was filled in when it was enabled, so this later
        // change only affects the next text.
        SaveData.getInstance().gameTime = 360000f;
        GameObject big = TimeText(false);

        Assert.Equal("01:02:05", saved.GetComponent<Text>().text);
        Assert.Equal("01:02:06", current.GetComponent<Text>().text);
        // 3725 s is 1 h 2 min 5 s. 360000 s is 100 h, and the hours field grows past two digits
        // without wrapping.
        Assert.Equal("100:00:00", big.GetComponent<Text>().text);
    }

    private static T Listener<T>(GameObject parent, string name) where T : Behaviour
    {
        // Creates a child with the given name under the parent, at the origin, and adds the
        // behaviour to be tested.
        return Prefabs.Child(parent, name, Vector3.zero).AddComponent<T>();
    }

    // Les états d'animation qui déclenchent un événement : la boule de feu ramassée, la porte du taureau
    [Fact]
    public void StateBehavioursSetTheFireballAndBullDoorEvents()
    {
        Animator orb = null, door = null;
        Room("Salle1", () =>
        {
            AnimatorController pickup = new AnimatorController();
            pickup.AddState("pose", 1f, true);
            // The pickup state lasts 0.5 s and carries the fireball behaviour, then returns to the
            // resting state when it ends.
            pickup.AddState("prise", 0.5f).behaviours.Add(new ObtainFireballBehaviour { animationSound = new AudioClip("prise") });
            pickup.AddTransition("pose", "prise", AnimatorCondition.Bool("fireball", true));
            pickup.AddTransition("prise", "pose", AnimatorCondition.End());
            orb = Listener<AudioSource>(new GameObject("Autel"), "Boule").gameObject.AddComponent<Animator>();
            orb.controller = pickup;
            EventAction action = orb.gameObject.AddComponent<EventAction>();
            action.gameEvent = GameEvent.demoObtainFireball;
            action.effect = EventEffect.disableGameObject;

            AnimatorController opening = new AnimatorController();
            opening.AddState("fermee", 1f, true);
            // The opening state lasts 1 s and carries the door behaviour, whose sound must stop
            // once the state is left.
            opening.AddState("ouverture", 1f).behaviours.Add(new BullDoorBehaviour { animationSound = new AudioClip("porte", 5f) });
            opening.AddState("ouverte", 1f, true);
            opening.AddTransition("fermee", "ouverture", AnimatorCondition.Trigger("open"));
            opening.AddTransition("ouverture", "ouverte", AnimatorCondition.End());
            door = Listener<AudioSource>(new GameObject("Taureau"), "Porte").gameObject.AddComponent<Animator>();
            door.controller = opening;
        });
        Host.RunFrame();
        orb.SetBool("fireball", true);
        door.SetTrigger("open");
        // Two frames after the trigger the door is in its opening state. The bull-door event is
        // already set and its sound loops, while the orb has played its one pickup sound.
        Host.RunFrames(2);
        AudioSource doorSound = door.GetComponent<AudioSource>();
        Assert.True(SaveData.isTriggered(GameEvent.demoBullDoorOpen));
        Assert.True(doorSound.isPlaying && doorSound.loop);
        Assert.Single(orb.GetComponent<AudioSource>().oneShots);
        // 60 frames, 1.2 s, outlast both states. The door sound has stopped, the fireball event is
        // set, the orb is hidden by its event action and the fireball flag is cleared.
        Host.RunFrames(60);
        Assert.False(doorSound.isPlaying);
        Assert.True(SaveData.isTriggered(GameEvent.demoObtainFireball));
        Assert.False(orb.GetComponent<EventAction>().enabled);
        Assert.False(orb.gameObject.activeSelf);
        Assert.False(orb.GetBool("fireball"));
    }

    // Une salle avec un déclencheur au sol et des objets qui écoutent son événement
    [Fact]
    public void TouchedTriggerSetsEventAndSceneListenersReact()
    {
        EventAction shown = null, hidden = null;
        EventAnimation anim = null;
        Animator door = null;
        GameObject trigger = null;
        Room("Salle1", () =>
        {
            // grille cachée au départ (OnEnable jamais appelé), avant les autres écouteurs
            anim = Listener<EventAnimation>(new GameObject("Grilles"), "Grille");
            GameObject root = Scenes.RoomRoot("Salle1", null);
            trigger = Prefabs.Child(root, "Dalle", new Vector3(8f, 1.5f, 0));
            Prefabs.Box(trigger, 1f, 1f, true);
            trigger.AddComponent<ContactEventTrigger>().gameEvent = GameEvent.demoTrigger1;
            shown = Listener<EventAction>(root, "Pont");
            // With defaultDesactivate the bridge starts hidden and appears when the event is set.
            // The wall's disable effect hides it instead.
            shown.defaultDesactivate = true;
            hidden = Listener<EventAction>(root, "Mur");
            hidden.effect = EventEffect.disableGameObject;
            anim.animParam = "ouverte";
            anim.enable = true;
            door = anim.gameObject.AddComponent<Animator>();
            door.controller = new AnimatorController();
            EventMusic music = Listener<EventMusic>(root, "Musique");
            music.music = MusicObj("theme_boss");
            // These four listener types each have a public field named gameEvent, so reflection
            // sets the same event on all of them.
            foreach (MonoBehaviour listener in new MonoBehaviour[] { shown, hidden, anim, music })
            {
                listener.GetType().GetField("gameEvent").SetValue(listener, GameEvent.demoTrigger1);
            }
            anim.gameObject.SetActive(false);
        });
        Host.RunFrame();
        Assert.False(shown.gameObject.activeSelf);
        Touch(trigger);

        // Touching the floor tile records its event once, and every listener already in the scene
        // reacts straight away.
        Assert.Equal(new[] { GameEvent.demoTrigger1 }, SaveData.getInstance().events);
        Assert.True(shown.gameObject.activeSelf);
        Assert.False(hidden.gameObject.activeSelf);
        Assert.Equal("theme_boss", Music().clip.name);
        // montrée, la grille prend l'événement enregistré
        anim.gameObject.SetActive(true);
        Assert.True(door.GetBool("ouverte"));
    }

    [Fact]
    public void TriggerTypesEnableOnlyDisableOnlyAndFlip()
    {
        // The cast turns 0, 1 and 2 into the three trigger types. Going by the checks, 0 only sets
        // the event, 1 only clears it and 2 flips it.
        GameEvent e = GameEvent.demoHerseTrigger;
        EventTriggerBehaviour[] triggers = new EventTriggerBehaviour[3];
        for (int i = 0; i < 3; i++)
        {
            triggers[i] = new GameObject("T" + i).AddComponent<DeathEventTrigger>();
            triggers[i].gameEvent = e;
            triggers[i].type = (TriggerType)i;
        }
        triggers[1].Trigger();
        Assert.False(SaveData.isTriggered(e));
        triggers[0].Trigger();
        // Setting the event a second time leaves it set and is not an error.
        triggers[0].Trigger();
        Assert.True(SaveData.isTriggered(e));
        triggers[1].Trigger();
        Assert.False(SaveData.isTriggered(e));
        triggers[2].Trigger();
        Assert.True(SaveData.isTriggered(e));
        triggers[2].Trigger();
        Assert.False(SaveData.isTriggered(e));
    }

    [Fact]
    public void EventObjectsMatchSavedEventsAndMultiNeedsAll()
    {
        // The event is saved before the room loads, so the wall must read it at start and hide
        // itself.
        SaveData.getInstance().events.Add(GameEvent.demoTrigger1);
        EventAction wall = null;
        MultiEventAction gate = null;
        Scene room = Room("Salle1", () =>
        {
            GameObject root = new GameObject("Racine");
            wall = Listener<EventAction>(root, "Mur");
            wall.effect = EventEffect.disableGameObject;
            wall.gameEvent = GameEvent.demoTrigger1;
            gate = Listener<MultiEventAction>(root, "Herse");
            gate.gameEvents = new List<GameEvent> { GameEvent.demoTrigger1, GameEvent.demoTrigger2 };
            gate.defaultDesactivate = true;
        });
        Host.RunFrame();
        Assert.False(wall.gameObject.activeSelf);
        Assert.False(gate.gameObject.activeSelf);

        SaveData.setTrigger(GameEvent.demoTrigger3, true, room);
        // The gate waits for both demoTrigger1 and demoTrigger2. An unrelated event changes
        // nothing, and only demoTrigger2 completes the set and shows it.
        Assert.False(gate.gameObject.activeSelf);
        SaveData.setTrigger(GameEvent.demoTrigger2, true, room);
        Assert.True(gate.gameObject.activeSelf);
    }

    [Fact]
    public void WinContinueRestoresMusicAndTrueEndingSaves()
    {
        StartNewGame();
        // The boss music replaces the room music, so closing the win screen can be checked to
        // bring the room music back.
        AudioManager.ChangeMusic(MusicObj("theme_boss"), false, false, true);
        GameObject win = Object.Instantiate((GameObject)Resources.Load("Prefabs/WinLayout", typeof(GameObject)));
        WinScript script = win.GetComponent<WinScript>();
        script.Facebook();
        script.Ixsarex();
        // Each of the two link actions opens one URL.
        Assert.Equal(2, Application.openedURLs.Count);
        Time.timeScale = 0;
        Program.Play("ok");
        Assert.Null(GameObject.Find("WinLayout(Clone)"));
        Assert.Equal(1f, Time.timeScale);
        // After the win screen closes and time runs again, 60 frames let the previous music come
        // back.
        Host.RunFrames(60);
        Assert.Equal("theme_salles", Music().clip.name);

        GameObject ending = new GameObject("Fin");
        // The ending is built while inactive so its event is set before the script runs on
        // activation.
        ending.SetActive(false);
        ending.AddComponent<DemoWinScript>().gameEvent = GameEvent.demoDefeatBoss2;
        ending.SetActive(true);
        Assert.True(SaveData.isTriggered(GameEvent.demoDefeatBoss2));
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.Find("WinTrueLayout(Clone)"));
        SaveData.Reset();
        SaveData.Load(1);
        // The true ending saves slot 1 with this room as the start room.
        Assert.Equal("Salle2_3_2", SaveData.getInstance().startRoom);
        Program.Play("cancel");
        // While the ending screen is up, cancel does not open the pause menu.
        Assert.Null(GameObject.FindWithTag("PauseLayout"));
    }

    [Fact]
    public void SoundsAndMusicChangesWithDelayAtSameTimeAndToNothing()
    {
        AudioSource source = new GameObject("Piege").AddComponent<AudioSource>();
        AudioClip clip = new AudioClip("cliquetis");
        AudioManager.PlaySound(source, clip, 0.5f);
        Assert.Equal(clip, Assert.Single(source.oneShots));
        AudioManager.StartSound(source, clip);
        Assert.True(source.isPlaying && source.loop);
        // Stopping a clip other than the one playing leaves the sound running.
        AudioManager.StopSound(source, new AudioClip("autre"));
        Assert.True(source.isPlaying);
        AudioManager.StopSound(source, clip);
        Assert.False(source.isPlaying);

        AudioManager.ChangeMusic(MusicObj("a"), false, false, false);
        Host.RunFrames(100);
        AudioManager.ChangeMusic(MusicObj("b"), 0.5f);
        // The change is delayed by 0.5 s. After 20 frames, 0.4 s, the old music still plays, and
        // after 80 frames, 1.6 s, the new one has started.
        Host.RunFrames(20);
        Assert.Equal("a", Music().clip.name);
        Host.RunFrames(60);
        Assert.Equal("b", Music().clip.name);
        float time = Music().time;
        // This change keeps the playback position, so c starts at the time b had reached, which is
        // above 0.
        AudioManager.ChangeMusicAtSameTime(MusicObj("c"), false, false);
        Assert.Equal("c", Music().clip.name);
        Assert.True(time > 0);
        Assert.Equal(time, Music().time);
        // With these flags the music does not stop at once: it still plays after 30 frames and has
        // stopped after 60.
        AudioManager.ChangeMusic(null, true, true, true);
        Host.RunFrames(30);
        Assert.True(Music().isPlaying);
        Host.RunFrames(30);
        Assert.False(Music().isPlaying);
    }

    [Fact]
    public void SameMusicNotRestartedAndBackToPrevious()
    {
        GameObject a = MusicObj("a");
        AudioManager.ChangeMusic(a, false, false, false);
        Host.RunFrames(50);
        // Asking for the music already playing does not restart it, so after 50 frames, 1 s, its
        // position is still about 1.
        AudioManager.ChangeMusic(a, false, false, true);
        Assert.Equal(1f, Music().time, 2);
        AudioManager.ChangeMusic(MusicObj("b"), false, false, true);
        // With both flags false the return is immediate and a plays again at once. The call with
        // default arguments then returns to b over time, reaching full volume within 120 frames.
        AudioManager.BackToPrevMusic(false, false);
        Assert.Equal("a", Music().clip.name);
        AudioManager.BackToPrevMusic();
        Host.RunFrames(120);
        Assert.Equal("b", Music().clip.name);
        Assert.Equal(1f, Music().volume);
    }
}
