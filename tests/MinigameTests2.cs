// Minigames won by their own rules (find the differences, scratch-off, pairs, music box, rotation, swap,
// e-mail, noughts and crosses, ZENNOTO games). Scenes are built inactive and then activated, as Unity loads
// them (fields set before Awake); each controller is started as its MinigameObserver starts it.
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using Minigames;
using Minigames.Email;
using PRIRATIX;
using UnityEngine;
using Xunit;
using Z = ZENNOTO;

namespace Game.Tests;

/// <summary>
/// Each test boots the game host, builds a small minigame scene in code and drives it with
/// simulated taps, drags and frames through StandIn. It then asserts on visible objects, saved
/// profile values and IsInWinState. The static cameras are shared, so each helper that converts
/// world points uses whichever scene was built last.
/// </summary>
public class MinigameTests2
{
    /// <summary>
    /// cam is replaced on every Scene call, so Tap and Drag always aim through the newest scene's
    /// main camera. uiCam is set only by the e-mail test, and Press depends on that.
    /// </summary>
    static Camera cam, uiCam;

    /// <summary>
    /// Builds the scene inside GameHost.LoadScene's callback and returns its root. The callback
    /// returns the camera, the EasyTouch object and the root, which are the objects the load
    /// registers. After loading, the method checks for a touch manager and runs two frames, so
    /// Start and the first updates have run before the caller starts the minigame.
    /// </summary>
    static Transform Scene(string name, System.Action<Transform> build)
    {
        Transform root = null;
        GameHost.LoadScene(name, () =>
        {
            var c = new GameObject("Main Camera") { tag = "MainCamera" };
            // The camera sits at z = -10 so that objects built at z = 0 lie in front of it, and
            // WorldToScreenPoint lands on them.
            c.transform.position = new Vector3(0, 0, -10);
            cam = c.AddComponent<Camera>();
            var touch = new GameObject("EasyTouch");
            touch.AddComponent<EasyTouch>();
            root = new GameObject(name + "_root").transform;
            // The root stays inactive while build assigns fields; activating it afterwards makes
            // Awake see the finished setup.
            root.gameObject.SetActive(false);
            build(root);
            root.gameObject.SetActive(true);
            return new[] { c, touch, root.gameObject };
        });
        // Input helpers rely on EasyTouch having created the touch manager during the load.
        Assert.NotNull(TouchManager.Instance);
        StandIn.Frame(2);
        return root;
    }

    /// <summary>
    /// SetParent with worldPositionStays false makes x and y local to the parent. A parent offset
    /// therefore adds to them, as the rail and its grid show.
    /// </summary>
    static GameObject O(string name, Transform parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false); go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Creates a named child at a local point and returns the component added to it.
    /// </summary>
    static T A<T>(Transform parent, string name, float x = 0, float y = 0) where T : Component { return O(name, parent, x, y).AddComponent<T>(); }

    /// <summary>
    /// Objects under this inactive container are not active in the hierarchy, so Dealt skips these
    /// templates and only counts the dealt copies.
    /// </summary>
    static Transform Hidden(Transform root) { var t = O("Prefabs", root).transform; t.gameObject.SetActive(false); return t; }

    /// <summary>
    /// A 1x1 collider centred on the object means a tap at its transform position hits it.
    /// </summary>
    static ClickableObject Zone(string name, Transform parent, float x, float y)
    {
        GameObject go = O(name, parent, x, y);
        go.AddComponent<BoxCollider2D>().size = Vector2.one;
        return go.AddComponent<ClickableObject>();
    }

    /// <summary>
    /// Clicks the object's world position through the main camera and runs one frame so the click
    /// is handled.
    /// </summary>
    static void Tap(Component c) { StandIn.Click(cam.WorldToScreenPoint(c.transform.position)); StandIn.Frame(); }

    // Presses on the object, nudges it to start the drag, moves through the world points, releases.
    static void Drag(Component c, params Vector2[] path)
    {
        // The press, the nudge and every path point each get their own frame. Path points are
        // world positions, not offsets from the object.
        Vector3 start = c.transform.position;
        StandIn.MouseMove(cam.WorldToScreenPoint(start)); StandIn.MouseDown(); StandIn.Frame();
        StandIn.MouseMove(cam.WorldToScreenPoint(start + new Vector3(0.3f, 0))); StandIn.Frame();
        foreach (Vector2 p in path) { StandIn.MouseMove(cam.WorldToScreenPoint(p)); StandIn.Frame(); }
        // Two frames after release let drop handling finish before the caller asserts.
        StandIn.MouseUp(); StandIn.Frame(2);
    }

    /// <summary>
    /// The scene name found from the object's transform is the location under which the minigames
    /// save local variables.
    /// </summary>
    static string SceneOf(Component c) { return PRIRATIX.SceneManager.GetSceneName(c.transform); }

    /// <summary>
    /// Reads a profile local variable by name and location, as the minigames saved it.
    /// </summary>
    static T Saved<T>(string name, string location) => Profile.LoadLocalVar<T>(name, location);

    // An action the scene's code executes (ManualExecute).
    static Adv.advActionMB Act(Transform root, string name)
    {
        var action = ScriptableObject.CreateInstance<Adv.advAction>();
        // The action's SceneName is the root's name, which is the scene name plus "_root".
        action.Name = name; action.SceneName = root.name;
        var mb = O(name, root).AddComponent<Adv.advActionMB>();
        // With ManualExecute set, the action only runs when code executes it. Done can therefore
        // show whether a minigame fired it.
        mb.ManualExecute = true; mb.Action = action;
        return mb;
    }

    /// <summary>
    /// True once the action behind the behaviour has executed.
    /// </summary>
    static bool Done(Adv.advActionMB mb) { return mb.Action.IsExecuted(); }

    [Fact]
    public void FindDifferencesFindsTwinZonesAndWinsOnTheZoomAfterTheLastStage()
    {
        GameHost.Boot();
        mgCameraController game = null;
        ClickableObject left = null, right = null, zoom = null;
        void Build(Transform root)
        {
            game = A<mgCameraController>(root, "Controller");
            // The three status messages and the progress label are plain objects; the test only
            // reads the label's text.
            game.ref_analisyng_message = O("analysing", root); game.ref_matches_found_message = O("found", root);
            game.ref_matches_not_found_message = O("not found", root);
            game.ref_progress_message = A<UILabel>(root, "progress").gameObject;
            // The zoom loop is also a tappable zone, because tapping it is what wins after the
            // last stage.
            game.zoom_animation_loop = (zoom = Zone("zoom loop", root, 0, 3)).gameObject;
            var stage = A<mgCameraStage>(root, "Stage");
            stage.controller = game;
            // Both twin zones are named "d1" and differ only by parent ("Left" or "Right"), which
            // is how the saved key below tells them apart.
            left = Zone("d1", O("Left", stage.transform).transform, -3, 0);
            right = Zone("d1", O("Right", stage.transform).transform, 3, 0);
            stage.clickableZones = new List<GameObject> { left.gameObject, right.gameObject };
            stage.animations = new List<GameObject> { O("anim", stage.transform) };
            game.stages = new List<mgCameraStage> { stage };
        }
        Scene("CameraMG", Build);
        game.StartMinigame();
        // The zoom stays hidden until every stage is done.
        Assert.False(zoom.gameObject.activeSelf);
        Tap(left);
        // Tapping one twin is expected to switch off the other as well and to save it as found
        // under "Zone_finded_" plus its name and parent name.
        Assert.False(right.enabled);
        Assert.True(Saved<bool>("Zone_finded_d1_Right", SceneOf(game)));
        Assert.Equal("0", game.ref_progress_message.GetComponent<UILabel>().text);
        Assert.False(game.IsInWinState());
        // Just over three seconds after the last difference is found, the zoom is expected to
        // appear while the game is not yet won.
        StandIn.Run(3.1f);
        Assert.True(zoom.gameObject.activeSelf);
        // Unloading and rebuilding the scene checks that found zones are restored from the saved
        // profile values, not kept in memory.
        PRIRATIX.SceneManager.Instance.UnloadScene("CameraMG", true);
        StandIn.Frame(2);
        Scene("CameraMG", Build);   // reloaded with every zone found: the zoom shows again
        game.StartMinigame();
        Assert.True(zoom.gameObject.activeSelf);
        Tap(zoom);
        Assert.True(game.IsInWinState());
    }

    // An 8x8 cover (a unit a pixel) at the origin and a 4x4 brush on a draggable tool.
    static T Hatching<T>(Transform root, int goal) where T : mgHatchingController
    {
        T game = A<T>(root, "Hatching");
        // The 8x8 sprite size and the collider square from (-4,-4) to (4,4) make one world unit
        // match one pixel of the 8x8 cover texture.
        GameObject cover = game.CoverObject = O("Cover", root);
        cover.AddComponent<MeshFilter>().sharedMesh = new Mesh(); cover.AddComponent<MeshRenderer>();
        cover.AddComponent<tk2dSprite>().spriteSize = new Vector3(8, 8, 0);
        cover.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-4, -4), new Vector2(4, -4), new Vector2(4, 4), new Vector2(-4, 4) };
        game.CoverTexture = new Texture2D(8, 8); game.HatchingToolTexture = new Texture2D(4, 4);
        // The tool starts at (-6, 6), outside the cover, so nothing is scratched before the first
        // drag.
        GameObject tool = O("Tool", root, -6, 6);
        tool.AddComponent<BoxCollider2D>().size = Vector2.one; tool.AddComponent<DragableObject>();
        game.HatchingToolDragableObject = tool; game.HatchingToolTransform = tool.transform;
        // ProgressToWin is the goal share in percent; the label shows progress as text such as
        // "50%".
        game.ProgressText = A<UILabel>(root, "Progress"); game.ProgressToWin = goal;
        return game;
    }

    [Fact]
    public void ScratchingTheCoverWithTheToolWinsAtTheGoalShare()
    {
        GameHost.Boot();
        Z.SistersHatchingController game = null;
        // The sisters' variant also needs its Pencil, which here is the tool's own DragableObject.
        Scene("Hatching", root => { game = Hatching<Z.SistersHatchingController>(root, 50); game.Pencil = game.HatchingToolDragableObject.GetComponent<DragableObject>(); });
        game.StartMinigame();
        // This path runs along y = 5, above the cover's top edge at y = 4, and is expected to
        // clear nothing.
        Drag(game.HatchingToolTransform, new Vector2(-6, 5), new Vector2(6, 5));
        Assert.Equal("0%", game.ProgressText.text);
        // One drop inside the cover stamps the 4x4 brush, which is 16 of the cover's 64 pixels.
        // With a goal of 50 the label is expected to read "50%".
        Drag(game.HatchingToolTransform, new Vector2(1, 1));
        Assert.Equal("50%", game.ProgressText.text);
        // A cleared pixel has alpha 0 in the texture the cover's material shows.
        Assert.Equal(0f, ((Texture2D)game.CoverObject.GetComponent<Renderer>().material.mainTexture).GetPixel(2, 2).a);
        Assert.False(game.IsInWinState());
        // A second stamp in the lower half reaches the goal and wins.
        Drag(game.HatchingToolTransform, new Vector2(1, -3));
        Assert.Equal("100%", game.ProgressText.text);
        Assert.True(game.IsInWinState());

        game.SetMinigameActive(false);   // a deactivated game keeps its cover and takes no scratches
        // The drop lands on a part of the cover not yet scratched, so an unchanged "100%" shows
        // that deactivation stops scratching.
        Drag(game.HatchingToolTransform, new Vector2(-3, 1));
        Assert.Equal("100%", game.ProgressText.text);
    }

    [Fact]
    public void TheTimedFlameScratchesWhereTheToolStands()
    {
        GameHost.Boot();
        mgHatchingTimedController game = null;
        Scene("Flame", root =>
        {
            game = Hatching<mgHatchingTimedController>(root, 100);
            // A tool texture as large as the cover means one stamp at the centre can clear all of
            // it. The tiny speed and the shake radius of 1 are the timed settings under test.
            game.HatchingToolTexture = new Texture2D(8, 8); game.SpeedForTimedHatching = 0.001f;
            game.FlametongueShakeRadius = 1;
        });
        game.StartMinigame();
        // Lets a little real time pass after the start, before the drag.
        System.Threading.Thread.Sleep(5);
        // The drag ends at the cover's centre, so the 8x8 flame covers the whole 8x8 texture and
        // reaches the goal of 100.
        Drag(game.HatchingToolTransform, new Vector2(-6, 5), new Vector2(0, 0));
        Assert.Equal("100%", game.ProgressText.text);
        Assert.True(game.IsInWinState());
    }

    [Fact]
    public void HatchingTurnsTheToolPointIntoTheCoverPixelOfAScaledCover()
    {
        GameHost.Boot();
        mgHatchingMovedController game = null;
        Scene("Hatching", root =>
        {
            game = Hatching<mgHatchingMovedController>(root, 50);
            // The sprite is 16 units wide, but the texture stays 8 pixels wide, and the collider
            // now runs from (0,0) to (8,8) instead of being centred.
            game.CoverObject.GetComponent<tk2dSprite>().spriteSize = new Vector3(16, 16, 0);
            game.CoverObject.GetComponent<PolygonCollider2D>().points = new[] { Vector2.zero, new Vector2(8, 0), new Vector2(8, 8), new Vector2(0, 8) };
            // A 1x1 tool texture clears exactly one pixel, which makes the mapped pixel easy to
            // check.
            game.HatchingToolTexture = new Texture2D(1, 1);
        });
        game.StartMinigame();
        Drag(game.HatchingToolTransform, new Vector2(6.5f, 2.5f));
        // The expected pixel fits the drop point scaled by 8 pixels over 16 units: 6.5 × 0.5 =
        // 3.25 and 2.5 × 0.5 = 1.25, taken down to (3, 1).
        Assert.Equal(0f, ((Texture2D)game.CoverObject.GetComponent<Renderer>().material.mainTexture).GetPixel(3, 1).a);
    }

    static T Card<T>(Transform parent, string name, float x) where T : mgPair
    {
        // A tappable zone with a MeshRenderer, carrying the card component T.
        ClickableObject zone = Zone(name, parent, x, 0);
        zone.gameObject.AddComponent<MeshRenderer>();
        return zone.gameObject.AddComponent<T>();
    }

    // The dealt cards, grouped by the prefab they were made from.
    static List<List<mgPair>> Dealt()
    {
        var byPrefab = new Dictionary<string, List<mgPair>>();
        // Cards still under the inactive prefab container fail activeInHierarchy and are left out.
        foreach (mgPair card in Object.FindObjectsOfType<mgPair>())
            if (card.gameObject.activeInHierarchy)
            {
                // Copies made from one prefab share a name here, so grouping by name groups them
                // by prefab.
                if (!byPrefab.ContainsKey(card.name)) byPrefab[card.name] = new List<mgPair>();
                byPrefab[card.name].Add(card);
            }
        // The group order is whatever order the dictionary yields, so callers only rely on group
        // sizes and membership.
        return new List<List<mgPair>>(byPrefab.Values);
    }

    static void Places(Transform root, mgPairsController game)
    {
        game.places = new List<GameObject>();
        // The four places sit at x = -3, -1, 1 and 3 (i * 2 - 3), two units apart, wider than the
        // 1x1 card colliders.
        for (int i = 0; i < 4; i++) game.places.Add(O("Place" + i, root, i * 2 - 3, 0));
    }

    /// <summary>
    /// Taps two cards one frame apart, then waits 0.6 s so the game can settle the pair before the
    /// next assert.
    /// </summary>
    static void TapPair(Component a, Component b) { Tap(a); Tap(b); StandIn.Run(0.6f); }

    [Fact]
    public void PairsDealsTwoCardsOfEachKindAndWinsWhenEveryPairIsMatched()
    {
        GameHost.Boot();
        mgPairsController game = null;
        Scene("Pairs", root =>
        {
            game = A<mgPairsController>(root, "Pairs");
            Transform prefabs = Hidden(root);
            game.itemsPrefabsList = new List<Object>();
            // Two kinds, each from one prefab, fill the four places as two cards of each kind.
            foreach (string kind in new[] { "Cup", "Key" }) game.itemsPrefabsList.Add(Card<mgPair>(prefabs, kind, 0).gameObject);
            Places(root, game);
        });
        game.StartMinigame();
        StandIn.Frame(2);
        List<List<mgPair>> pairs = Dealt();
        Assert.Equal(2, pairs.Count);
        Assert.All(pairs, p => Assert.Equal(2, p.Count));
        // A mismatched pair is expected to leave its cards in play; the first card is still
        // active.
        TapPair(pairs[0][0], pairs[1][0]);
        Assert.True(pairs[0][0].gameObject.activeSelf);
        Assert.False(game.IsInWinState());
        // Matching every pair in turn wins, and each completed place is saved under its name plus
        // "_Completed".
        foreach (List<mgPair> pair in pairs) TapPair(pair[0], pair[1]);
        Assert.True(Saved<bool>(pairs[0][0].place.name + "_Completed", SceneOf(game)));
        Assert.True(game.IsInWinState());
    }

    [Fact]
    public void MothersBottlePairsMatchBySceneCardsAndRunTheFinishAction()
    {
        GameHost.Boot();
        Z.boMothersPairs game = null;
        var cards = new List<mgMatchingPairItem>();
        Scene("Bottles", root =>
        {
            game = A<Z.boMothersPairs>(root, "Bottles");
            game.FinishAction = Act(root, "Bottles_done");
            for (int i = 0; i < 4; i++) cards.Add(Card<mgMatchingPairItem>(root, "Bottle" + i, i * 2 - 3));
            // i / 2 gives logic types 0, 0, 1, 1, so cards 0 and 1 form one pair and cards 2 and 3
            // the other.
            for (int i = 0; i < 4; i++) cards[i].logic_type = i / 2;
            game.game_items = cards;
            Places(root, game);
        });
        game.StartMinigame();
        StandIn.Frame(2);
        // Cards 0 and 2 have different logic types, so card 0 stays clickable.
        TapPair(cards[0], cards[2]);
        Assert.True(cards[0].GetComponent<ClickableObject>().enabled);
        TapPair(cards[0], cards[1]);
        // The completed flag is saved under a card's name, here "Bottle1", plus "_Completed".
        Assert.True(Saved<bool>("Bottle1_Completed", SceneOf(game)));
        Assert.False(game.IsInWinState() || Done(game.FinishAction));
        // Tapping the second pair in reverse order still matches. Only then is the game won and
        // the finish action executed.
        TapPair(cards[3], cards[2]);
        Assert.True(game.IsInWinState() && Done(game.FinishAction));
    }

    [Fact]
    public void AtomicMemoryRevealsTheCardsThenWinsAndRunsItsAction()
    {
        GameHost.Boot();
        Z.mgAttomicMemmoryController game = null;
        Scene("Atomic", root =>
        {
            game = A<Z.mgAttomicMemmoryController>(root, "Atomic");
            // SameItemsCount of 2 asks for cards in twos; the action is expected to run on the
            // win.
            game.SameItemsCount = 2; game.Action = Act(root, "Atomic_done");
            Transform prefabs = Hidden(root);
            game.itemsPrefabsList = new List<Object>();
            foreach (string kind in new[] { "Atom0", "Atom1" })
            {
                var card = Card<Z.mgAttomicMemmoryCard>(prefabs, kind, 0);
                // Each card gets a reveal effect template under the hidden container.
                card.effectStartPrefab = A<gzEffect>(prefabs, "Reveal");
                game.itemsPrefabsList.Add(card.gameObject);
            }
            Places(root, game);
        });
        game.StartMinigame();
        StandIn.Frame(2);
        // The test expects all four dealt cards in the first name group and pairs them as 0 with 1
        // and 2 with 3.
        List<mgPair> cards = Dealt()[0];
        Assert.Equal(4, cards.Count);
        // Right after dealing, the cards are shown and not yet clickable; after 1.2 s they accept
        // taps.
        Assert.False(cards[0].GetComponent<ClickableObject>().enabled);
        StandIn.Run(1.2f);
        Assert.True(cards[0].GetComponent<ClickableObject>().enabled);
        TapPair(cards[0], cards[1]);
        Assert.False(game.IsInWinState());
        TapPair(cards[2], cards[3]);
        Assert.True(game.IsInWinState() && Done(game.Action));
    }

    static Z.mgMusicBoxItem Knight(Transform root, Z.mgMusicBoxMinigameController game, float x)
    {
        var knight = A<Z.mgMusicBoxItem>(root, "Knight" + x, x, 0);
        Transform t = knight.transform;
        // begin, close and active are the knight's states, each with an animation object; the
        // active state is a tappable zone.
        knight.controller = game; knight.begin_state = O("begin", t); knight.close_state = O("close", t);
        knight.active_state = Zone("active", t, 0, 0).gameObject;
        knight.begin_state_animation = A<gzEffect>(t, "rise").gameObject;
        knight.close_state_animation = A<gzEffect>(t, "close anim").gameObject; knight.active_state_animation = O("turn", t);
        return knight;
    }

    [Fact]
    public void MusicBoxPlaysGrowingTunesAndWinsWhenThePlayerRepeatsTheLastRound()
    {
        GameHost.Boot();
        Z.mgMusicBoxMinigameController game = null;
        var knights = new List<Z.mgMusicBoxItem>();
        Scene("MusicBox", root =>
        {
            game = A<Z.mgMusicBoxMinigameController>(root, "MusicBox");
            // Notes run from m_notes_start 1 to m_notes_end 2, so the tunes grow from one note to
            // two.
            game.cover_opened = O("opened", root); game.cover_closed = O("closed", root); game.m_notes_start = 1;
            game.m_notes_end = 2;
            for (int i = 0; i < 2; i++) knights.Add(Knight(root, game, i * 3 - 1.5f));
            game.m_items = new List<mgRepeatSequenceItem>(knights);
        });
        game.StartMinigame();
        Assert.True(game.cover_opened.activeSelf);
        // Listens while the knights are disabled, then repeats what it heard; the first repeat is wrong.
        var heard = new List<int>();
        var turning = new bool[2];
        bool listening = false, erred = false;
        // At most 7200 frames (60 × 120) are tried, so a game that never ends fails instead of
        // hanging.
        for (int frame = 0; frame < 60 * 120 && !game.IsInWinState(); frame++)
        {
            StandIn.Frame();
            // Knights are disabled while the box plays a tune. Entering that phase clears what was
            // heard in the previous round.
            if (!knights[0].isItemEnabled && !listening) heard.Clear();
            listening = !knights[0].isItemEnabled;
            for (int i = 0; i < 2; i++)
            {
                bool turns = knights[i].active_state_animation.activeSelf;
                // A note counts once, on the frame its knight's turning animation switches on
                // while the tune plays.
                if (listening && turns && !turning[i]) heard.Add(i);
                turning[i] = turns;
            }
            // Replays one heard note per pass, and only once the tune has ended, gameplay is
            // unlocked and both knights' zones are visible.
            if (listening || heard.Count == 0 || GameManager.Instance.LockGameplay || !knights[0].active_state.activeSelf || !knights[1].active_state.activeSelf) continue;
            int note = heard[0];
            heard.RemoveAt(0);
            // Before the first error the other knight (1 - note) is tapped on purpose; after that,
            // the heard note is tapped.
            Tap(knights[erred ? note : 1 - note].active_state.transform);
            if (erred) continue;
            erred = true;
            // After the wrong note the game must not be won. The leftover notes are dropped and
            // the next tune is heard afresh.
            StandIn.Run(1f);
            Assert.False(game.IsInWinState());
            heard.Clear();
        }
        Assert.True(erred && game.IsInWinState());
    }

    // A piece turned by its place's button in steps of 90 degrees.
    static mgRotationItem Piece(Transform parent, string name, float x, float angle)
    {
        GameObject go = O(name, parent, x, 0);
        go.transform.localRotation = Quaternion.Euler(0, 0, angle); go.AddComponent<BoxCollider2D>().size = Vector2.one;
        RotateObject rotate = go.AddComponent<RotateObject>();
        // One 90-degree step at 360 degrees a second takes 0.25 s, well inside the 0.5 s waits
        // after each turn.
        rotate.RotationStep = new Vector3(0, 0, 90); rotate.RotationSpeed = new Vector3(0, 0, 360);
        // Clicks on the piece itself do nothing; only its place's buttons turn it.
        rotate.RotationByClick = false;
        var item = go.AddComponent<mgRotationItem>();
        // Without random rotation the piece keeps the angle given, so the number of taps needed is
        // known.
        item.RandomRotation = false;
        return item;
    }

    static mgRotationButton RotationPlace(GameObject place, mgRotationItem item)
    {
        var rotationPlace = place.AddComponent<mgRotationItemPlace>();
        rotationPlace.Item = item;
        // The button is a zone two units below the place, at the place's x, so it does not overlap
        // the piece.
        var button = Zone("Turn", place.transform.parent, place.transform.localPosition.x, -2).gameObject.AddComponent<mgRotationButton>();
        rotationPlace.RotateButtons.Add(button);
        return button;
    }

    [Fact]
    public void RotationWinsWhenTheButtonsTurnEveryPieceToItsAngle()
    {
        GameHost.Boot();
        mgRotationController game = null;
        mgRotationButton button = null;
        Scene("Rotation", root =>
        {
            game = A<mgRotationController>(root, "Rotation");
            // Piece starts at 180 and needs two quarter steps; Straight starts at 0 and is already
            // right.
            mgRotationItem piece = Piece(root, "Piece", 0, 180);
            button = RotationPlace(O("Place", root), piece);
            game.Items = new List<mgRotationItem> { piece, Piece(root, "Straight", 3, 0) };
        });
        game.StartMinigame();
        StandIn.Frame(2);
        Tap(button);
        StandIn.Run(0.5f);
        // One tap moves 180 to 270 (checked to one decimal place), which is not yet the goal.
        Assert.Equal(270f, game.Items[0].transform.localEulerAngles.z, 1);
        Assert.False(game.IsInWinState());
        Tap(button);
        StandIn.Run(0.5f);
        Assert.True(game.IsInWinState());
    }

    [Fact]
    public void AGamepadTurnsOnlyThePieceUnderItsCursorByTheRotateActions()
    {
        GameHost.Boot();
        // The flag is set after Boot and before the scene is built, so the pad components see the
        // gamepad as enabled.
        gzApplication.Params.IsGamepadEnabled = true;
        mgRotationController game = null;
        Scene("PadRotation", root =>
        {
            game = A<mgRotationController>(root, "Rotation");
            // Centre, at the origin, starts at 90; Side, four units to the right, starts at 0.
            game.Items = new List<mgRotationItem> { Piece(root, "Centre", 0, 90), Piece(root, "Side", 4, 0) };
            foreach (mgRotationItem piece in game.Items)
            {
                var pad = piece.gameObject.AddComponent<mgRotationItemByButtons_Gamepad>();
                pad.RotateClockwise_ActionName = "RotateRight"; pad.RotateCounterClockwise_ActionName = "RotateLeft";
            }
        });
        game.StartMinigame();
        // "Menu" is not a rotate action. Left, Right, Right is a net single clockwise step,
        // expected to bring Centre from 90 to 0.
        foreach (string action in new[] { "Menu", "RotateLeft", "RotateRight", "RotateRight" })
        {
            Rewired.ReInput.StandInPress(action);
            StandIn.Frame();
            Rewired.ReInput.StandInRelease(action);
            StandIn.Run(0.5f);
        }
        // Side is expected to stay at 0, so only the piece under the cursor took the actions.
        Assert.Equal(0f, game.Items[1].transform.localEulerAngles.z, 1);
        Assert.True(game.IsInWinState());
    }

    static mgSwapItemPlace SwapPlace(Transform root, string name, float x, mgSwapItem item)
    {
        // A tappable zone that carries a swap place holding the given item, or no item when null
        // is passed.
        var place = Zone(name, root, x, 0).gameObject.AddComponent<mgSwapItemPlace>();
        place.Item = item;
        return place;
    }

    [Fact]
    public void SwapExchangesTheSelectedItemsAndWinsWhenEachIsOnItsTarget()
    {
        GameHost.Boot();
        mgSwapController game = null;
        mgSwapItemPlace a = null, b = null;
        Scene("Swap", root =>
        {
            game = A<mgSwapController>(root, "Swap");
            a = SwapPlace(root, "A", -2, A<mgSwapItem>(root, "Sun", -2));
            b = SwapPlace(root, "B", 2, A<mgSwapItem>(root, "Moon", 2));
            // Each item's target is the other place, so one swap puts both on target.
            a.Item.TargetPlace = b;
            b.Item.TargetPlace = a;
            // With AllowSwapAlways off, an item on its target is expected to stop being swappable.
            a.Item.AllowSwapAlways = b.Item.AllowSwapAlways = false;
            game.Items = new List<mgSwapItem> { a.Item, b.Item };
        });
        game.StartMinigame();
        StandIn.Frame(2);
        // Tapping the same place twice selects and then drops the selection, leaving SelectedItem
        // null.
        TapPair(a, a);
        Assert.False(game.IsInWinState());
        Assert.Null(game.SelectedItem);
        TapPair(a, b);
        // After the swap, B holds Sun, moved to B's x of 2. Being on its target it is no longer
        // active, and the game is won.
        Assert.Equal("Sun", b.Item.name);
        Assert.Equal(2f, b.Item.transform.position.x, 3);
        Assert.False(b.Item.IsActive);
        Assert.True(game.IsInWinState());
    }

    [Fact]
    public void ManualPlacementPutsADroppedItemOnAnEmptyPlaceAndTheSwapWins()
    {
        GameHost.Boot();
        mgSwapController game = null;
        mgSwapItem sun = null;
        mgSwapItemPlace a = null;
        Scene("Placement", root =>
        {
            game = A<mgSwapController>(root, "Swap");
            (sun = A<mgSwapItem>(root, "Sun", 0, 3)).gameObject.AddComponent<BoxCollider2D>().size = Vector2.one;
            sun.gameObject.AddComponent<DragableObject>();
            (a = SwapPlace(root, "A", -2, null)).gameObject.AddComponent<DropZone>();
            // Both align points are the objects themselves, so a placed item is moved onto the
            // place's own position.
            a.AlignPoint = a.transform; sun.AlignPoint = sun.transform;
            mgSwapItemPlace b = SwapPlace(root, "B", 2, A<mgSwapItem>(root, "Moon", 2));
            b.gameObject.AddComponent<DropZone>();
            sun.TargetPlace = a;
            // Moon already sits on its target B, so only Sun has to reach A.
            b.Item.TargetPlace = b;
            game.Items = new List<mgSwapItem> { sun, b.Item };
            var placement = A<mgSwapItemsPlacement>(root, "Placement");
            // Manual mode lets the player put items onto places by dragging.
            placement.Mode = mgSwapItemsPlacement.PlacementModes.Manual; placement.Items = game.Items;
        });
        game.StartMinigame();
        StandIn.Frame(2);
        // This drop at (-1, -3) is below both places, so A stays empty and the game is not won.
        Drag(sun, new Vector2(0, 2), new Vector2(-1, -3));
        Assert.Null(a.Item);
        Assert.False(game.IsInWinState());
        // Dropping onto occupied B leaves Sun without a place.
        Drag(sun, new Vector2(2, 0));              // B holds the Moon
        Assert.Null(sun.Place);
        // Dropping on A's centre places Sun there and aligns it within 0.01. With both items on
        // target, the game is won.
        Drag(sun, new Vector2(-2, 0), new Vector2(-2, 0));
        Assert.Same(a, sun.Place);
        Assert.True((sun.transform.position - a.transform.position).magnitude < 0.01f);
        Assert.True(game.IsInWinState());
    }

    [Fact]
    public void RotateAndSwapMovesTheRotationPlacesWithTheTilesAndLocksFinishedTiles()
    {
        GameHost.Boot();
        Z.mgRotateAndSwapController game = null;
        mgSwapItemPlace a = null, b = null;
        mgRotationButton turnB = null;
        Scene("RotateSwap", root =>
        {
            game = A<Z.mgRotateAndSwapController>(root, "RotateSwap");
            game.AllowRotateAndSwapAlways = false; game.RotationController = A<mgRotationController>(root, "Rotation");
            game.SwapController = A<mgSwapController>(root, "Swap");
            // Left starts at 270 and Right at 0; each is also a swap item and has a rotation place
            // with a button.
            mgRotationItem left = Piece(root, "Left", -2, 270), right = Piece(root, "Right", 2, 0);
            a = SwapPlace(root, "A", -2, left.gameObject.AddComponent<mgSwapItem>());
            b = SwapPlace(root, "B", 2, right.gameObject.AddComponent<mgSwapItem>());
            a.Item.TargetPlace = b;
            b.Item.TargetPlace = a;
            RotationPlace(a.gameObject, left);
            turnB = RotationPlace(b.gameObject, right);
            game.RotationController.Items = new List<mgRotationItem> { left, right };
            game.SwapController.Items = new List<mgSwapItem> { a.Item, b.Item };
        });
        // The sub-controllers are started before the composite, the same order each is started in
        // by its observer.
        foreach (MinigameController mg in new MinigameController[] { game.RotationController, game.SwapController, game }) mg.StartMinigame();
        StandIn.Frame(3);
        // Swapping puts both tiles on their targets, but the tile now at A has angle 0 and the one
        // at B has 270, so rotation is not yet solved.
        TapPair(a, b);
        Assert.True(game.SwapController.IsInWinState());
        Assert.False(game.RotationController.IsInWinState());
        // The tile that is right in both ways is locked, and the one still at 270 stays active.
        Assert.False(a.Item.IsActive);
        Assert.True(b.Item.IsActive);
        // B's button turns whichever tile now sits on B: 270 + 90 completes the rotation, locks
        // that tile and wins the composite.
        Tap(turnB);
        StandIn.Run(0.5f);
        Assert.True(game.RotationController.IsInWinState());
        Assert.False(b.Item.IsActive);
        Assert.True(game.IsInWinState());
    }

    // A UI button on the UI layer, which only the UI camera (NGUI's UICamera) sees.
    static T Button<T>(Transform parent, string name, float x, float y) where T : Component
    {
        GameObject go = O(name, parent, x, y);
        // Layer 5 is the layer the UI camera's culling mask selects.
        go.layer = 5; go.AddComponent<BoxCollider>().size = Vector3.one;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Clicks through the UI camera and, unlike Tap, runs no frame afterwards.
    /// </summary>
    static void Press(Component button) { StandIn.Click(uiCam.WorldToScreenPoint(button.transform.position)); }

    /// <summary>
    /// A letter asset identified only by its RefName.
    /// </summary>
    static Letter Mail(string refName) { var l = ScriptableObject.CreateInstance<Letter>(); l.RefName = refName; return l; }

    [Fact]
    public void EmailLogsInByNameSendsDraftsAndWinsWhenTheTargetLetterIsOpened()
    {
        GameHost.Boot();
        Z.Admissions_EmailMG game = null; Z.Admissions_Email email = null;
        AuthenticationController login = null;
        AuthenticationButton enter = null;
        MailboxVisual inbox = null;
        LetterVisual reader = null;
        Letter target = Mail("Email6_Fact9");
        Scene("Email", root =>
        {
            GameObject c = O("UI Camera", root);
            // The UI camera and the UI sit at x = 100, far from the main camera's view at the
            // origin.
            c.transform.position = new Vector3(100, 0, -10);
            (uiCam = c.AddComponent<Camera>()).cullingMask = 1 << 5;
            c.AddComponent<UICamera>();
            Transform ui = O("UI", root, 100, 0).transform;
            var box = ScriptableObject.CreateInstance<Mailbox>();
            box.Name = "John"; box.Surname = "Smith";
            box.Letters = new List<Letter> { Mail("Reply"), target };
            // The first letter starts as a draft, so opening it shows a send button.
            box.Letters[0].IsDraftInitial = true;
            A<MailboxesContainer>(root, "Mailboxes").Mailboxes.Add(box);
            A<MailboxController>(root, "MailboxController");
            login = A<AuthenticationController>(ui, "Login");
            login.NameInput = A<UILabel>(ui, "Name").gameObject; login.SurnameInput = A<UILabel>(ui, "Surname").gameObject;
            login.ErrorWindow = O("Error", ui);
            (enter = Button<AuthenticationButton>(ui, "Enter", 0, -3)).ControllerAuthentication = login;
            inbox = A<MailboxVisual>(ui, "Inbox");
            for (int i = 0; i < 2; i++)
            {
                // Two letter rows in a column at y = 2 and y = 1, each a pressable button with its
                // own letter place and unread marker.
                var row = Button<MailboxLetterButton>(inbox.transform, "Row" + i, 0, 2 - i);
                row.mailbox = inbox;
                var place = row.gameObject.AddComponent<LetterPlace>();
                place.Unread = O("Unread", row.transform);
                inbox.LettersPlaces.Add(place);
            }
            reader = A<LetterVisual>(ui, "Reader");
            reader.LetterPlace = A<LetterPlace>(reader.transform, "Page");
            (reader.SendButton = Button<LetterSendButton>(reader.transform, "Send", 3, 0).gameObject).GetComponent<LetterSendButton>().letter = reader;
            email = A<Z.Admissions_Email>(root, "Email");
            email.Welcome = A<I2.Loc.Localize>(ui, "Welcome");
            game = A<Z.Admissions_EmailMG>(root, "EmailMG");
            game.TargetLetter = target;
        });
        game.StartMinigame();
        Assert.False(inbox.gameObject.activeSelf);
        // A wrong surname must open the error window and keep the inbox hidden.
        login.NameInput.GetComponent<UILabel>().text = "John"; login.SurnameInput.GetComponent<UILabel>().text = "Smyth";
        Press(enter);
        Assert.True(login.ErrorWindow.activeSelf);
        Assert.False(inbox.gameObject.activeSelf);
        // The surname in capitals is accepted, so the name check does not depend on letter case.
        login.SurnameInput.GetComponent<UILabel>().text = "SMITH";
        Press(enter);
        Assert.True(inbox.gameObject.activeSelf);
        // The welcome term is built from the mailbox's name and surname.
        Assert.Equal("EMail/ID_Email_Welcome_John_Smith", email.Welcome.Term);
        // Row 1 shows the target letter, which has not been read yet.
        Assert.True(inbox.LettersPlaces[1].Unread.activeSelf);
        Press(inbox.LettersPlaces[0]);
        Assert.True(reader.SendButton.activeSelf);
        Press(reader.SendButton.transform);
        // Sending the draft saves IsDraft_Reply as false under the "Email" location and hides the
        // send button, but does not win.
        Assert.False(Saved<bool>("IsDraft_Reply", "Email") || reader.SendButton.activeSelf);
        Assert.False(game.IsInWinState());
        Press(inbox.LettersPlaces[1]);
        // Opening the target letter saves it as read and wins.
        Assert.Same(target, reader.LetterPlace.CurrentLetter);
        Assert.True(Saved<bool>("IsRead_Email6_Fact9", "Email"));
        Assert.True(game.IsInWinState());
    }

    // The player's cell: a winning one, else one that blocks, else the centre, else the first free.
    static int NextCell(mgHrestikNolikController game)
    {
        int[][] lines = { new[] { 0, 1, 2 }, new[] { 3, 4, 5 }, new[] { 6, 7, 8 }, new[] { 0, 3, 6 }, new[] { 1, 4, 7 }, new[] { 2, 5, 8 }, new[] { 0, 4, 8 }, new[] { 2, 4, 6 } };
        // Cell c maps to column c % 3 and row c / 3, the same layout Hrestik uses for the zones.
        System.Func<int, HrestikNolikFigure> at = c => game.GetFigureByIndices(c % 3, c / 3);
        // Hrestik lines are checked first, so a winning move comes before a blocking one against
        // Nolik.
        foreach (HrestikNolikFigure side in new[] { HrestikNolikFigure.Hrestik, HrestikNolikFigure.Nolik })
            foreach (int[] line in lines)
            {
                int own = 0, free = -1;
                foreach (int c in line)
                    if (at(c) == side) own++;
                    else if (at(c) == HrestikNolikFigure.Unknown) free = c;
                // A line counts only when it holds two of the side's figures and its third cell is
                // empty; a third cell taken by the other side leaves free at -1.
                if (own == 2 && free >= 0) return free;
            }
        // Scanning (c + 4) % 9 tries the centre 4 first, then 5 to 8, then 0 to 3. The method
        // returns -1 on a full board.
        for (int c = 0; c < 9; c++) if (at((c + 4) % 9) == HrestikNolikFigure.Unknown) return (c + 4) % 9;
        return -1;
    }

    // A board where the easy computer plays first; returns once it has made its first move.
    static mgHrestikNolikController Hrestik()
    {
        mgHrestikNolikController game = null;
        Scene("Hrestik", root =>
        {
            game = A<mgHrestikNolikController>(root, "Board");
            // One chained assignment makes the computer play first and sets easy mode.
            game.computer_first_turn = game.EasyMode = true;
            Transform prefabs = Hidden(root);
            game.hrestikPrefab = O("Cross", prefabs); game.nolikkPrefab = O("Nought", prefabs);
            game.zones = new List<GameObject>();
            // Cell c sits at x = c % 3 * 2 - 2 and y = c / 3 * 2 - 2; cell 4 is at the origin and
            // cell 8 at (2, 2).
            for (int c = 0; c < 9; c++) game.zones.Add(Zone("Cell" + c, root, c % 3 * 2 - 2, c / 3 * 2 - 2).gameObject);
            game.zones.ForEach(z => z.AddComponent<MeshRenderer>());
        });
        game.StartMinigame();
        // The computer has 1.1 s to place its first figure before the board is returned.
        StandIn.Run(1.1f);
        return game;
    }

    [Fact]
    public void NoughtsAndCrossesIsWonByThePlayersLineAgainstTheEasyComputer()
    {
        GameHost.Boot();
        mgHrestikNolikController game = Hrestik();
        Tap(game.zones[0].transform);
        // Cell 0 is expected to hold Nolik, the computer's figure, after the tap there.
        Assert.Equal(HrestikNolikFigure.Nolik, game.GetFigureByIndices(0, 0));
        Tap(game.zones[4].transform);
        // Tapping the free centre places the player's Hrestik.
        Assert.Equal(HrestikNolikFigure.Hrestik, game.GetFigureByIndices(1, 1));
        Assert.False(game.IsInWinState());
        for (int move = 0; move < 30 && !game.IsInWinState(); move++)
        {
            // Each pass waits 3.5 s for the computer's reply before the next move. At most 30
            // passes are made.
            StandIn.Run(3.5f);
            int cell = NextCell(game);
            if (cell >= 0) Tap(game.zones[cell].transform);
        }
        Assert.True(game.IsInWinState());
    }

    [Fact]
    public void TheComputerAnswersTheOppositeCornerWithAFreeCornerEveryGame()
    {
        for (int seed = 0; seed < 12; seed++)
        {
            GameHost.Boot();
            // Each seed gets a freshly booted game, so any random choice the computer makes is
            // tried across twelve seeds.
            Random.InitState(seed);
            mgHrestikNolikController game = Hrestik();
            Tap(game.zones[8].transform);
            StandIn.Run(1.1f);
            // After the player takes corner 8, a Nolik is expected on one of the free corners, (2,
            // 0) or (0, 2).
            Assert.True(game.GetFigureByIndices(2, 0) == HrestikNolikFigure.Nolik || game.GetFigureByIndices(0, 2) == HrestikNolikFigure.Nolik);
        }
    }

    [Fact]
    public void CrossTurnsByTheArrowsAndWinsOnTheRightCodeAfterAWrongTurnDropsIt()
    {
        GameHost.Boot();
        Z.mgCrossMinigameController game = null;
        Scene("Cross", root =>
        {
            game = A<Z.mgCrossMinigameController>(root, "Cross");
            // A code of three entries; the winning taps below are the bits 1, 0, 1, the digits of
            // ValidCode 101.
            game.CodeLength = 3; game.ValidCode = 101; game.CrossUp = O("Up", game.transform);
            game.CrossDown = O("Down", game.transform);
            Transform prefabs = Hidden(root);
            game.CrossUpAnimation = A<gzEffect>(prefabs, "Rise"); game.CrossDownAnimation = A<gzEffect>(prefabs, "Drop");
            game.CrossСlockwiseAnimation = A<gzEffect>(prefabs, "Clockwise");
            game.CrossCounterСlockwiseAnimation = A<gzEffect>(prefabs, "Counter");
            for (int bit = 0; bit < 2; bit++)
            {
                // The arrows are at x = -2 (bit 0) and x = 2 (bit 1). Bit 0 is the
                // counterclockwise arrow and bit 1 the clockwise arrow.
                var arrow = Zone("Arrow" + bit, root, bit * 4 - 2, 0).gameObject.AddComponent<mgPasswordItem>();
                arrow.Bit = bit;
                game.ClickableItems.Add(arrow);
            }
            game.ArrowCounterClockwise = game.ClickableItems[0].gameObject;
            game.ArrowClockwise = game.ClickableItems[1].gameObject;
            // Three skulls, one lit per entry taken.
            for (int i = 0; i < 3; i++) game.ScullsEffects.Add(O("Skull" + i, root));
        });
        game.StartMinigame();
        // The arrows stay hidden until the cross has risen, checked after 0.3 s.
        Assert.False(game.ArrowClockwise.activeSelf);
        StandIn.Run(0.3f);
        Assert.True(game.CrossUp.activeSelf && game.ArrowClockwise.activeSelf);
        Tap(game.ArrowClockwise.transform);
        Assert.True(game.ScullsEffects[0].activeSelf);
        // A second clockwise tap gives 1, 1, which does not begin the code. The entry is dropped
        // and the first skull goes out within a few frames.
        Tap(game.ArrowClockwise.transform);
        StandIn.Frame(3);
        Assert.False(game.ScullsEffects[0].activeSelf);
        Assert.False(game.IsInWinState());
        // Clockwise, counterclockwise, clockwise enters 1, 0, 1: all three skulls light up and the
        // game is won.
        foreach (GameObject arrow in new[] { game.ArrowClockwise, game.ArrowCounterClockwise, game.ArrowClockwise }) Tap(arrow.transform);
        Assert.True(game.ScullsEffects[2].activeSelf);
        Assert.True(game.IsInWinState());
    }

    [Fact]
    public void RailsWaitOnTheirPileAndTheGridWinsWhenEachRailLiesOnItsCell()
    {
        GameHost.Boot();
        GridController grid = null;
        Z.RailGroup pile = null; Z.Rail rail = null;
        Scene("Rails", root =>
        {
            // The grid's corner is at (-1.5, -0.5), so three unit cells cover x from -1.5 to 1.5,
            // and cell 1 is centred on the origin.
            grid = A<GridController>(root, "Grid", -1.5f, -0.5f);
            grid.CellCountX = 3; grid.CellCountY = 1; grid.CellSizeX = 1; grid.CellSizeY = 1; grid.ReachPositionWin = true;
            var area = grid.gameObject.AddComponent<BoxCollider2D>();
            // The drop area is offset by half its size to cover those three cells from the grid's
            // corner.
            area.size = new Vector2(3, 1); area.offset = new Vector2(1.5f, 0.5f);
            grid.gameObject.AddComponent<DropZone>();
            pile = A<Z.RailGroup>(root, "Pile", 4, 0);
            pile.Label = pile.gameObject.AddComponent<TextMesh>();
            // Local (5.5, 3.5) under the grid is world (4, 3); the rail is expected to be moved
            // onto its pile at (4, 0) at start.
            GameObject go = O("Rail", grid.transform, 5.5f, 3.5f);
            go.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f); go.AddComponent<DragableObject>();
            var item = go.AddComponent<GridItemComposite>();
            // AutoPlaceToGrid off keeps the rail off the grid until dropped there; its target is
            // cell (1, 0).
            item.controller = grid; item.AutoPlaceToGrid = false; item.TargetPositionX = 1; item.TargetPositionY = 0;
            (rail = go.AddComponent<Z.Rail>()).group = pile;
            grid.Items = new List<GridItem> { item };
        });
        grid.StartMinigame();
        StandIn.Frame(2);
        Assert.Equal(new Vector3(4, 0, 0), rail.transform.position);
        // The pile's label counts the one rail waiting on it.
        Assert.Equal("1", pile.Label.text);
        // A drop at (4, 3) misses the grid, so the rail goes back to the pile.
        Drag(rail, new Vector2(4, 2), new Vector2(4, 3));
        StandIn.Run(0.3f);
        Assert.Equal(new Vector3(4, 0, 0), rail.transform.position);
        Assert.False(grid.IsInWinState());
        // Dropping at the origin puts the rail on cell (1, 0). The pile label empties and the grid
        // is won.
        Drag(rail, new Vector2(1, 0), new Vector2(0, 0));
        StandIn.Run(0.3f);
        Assert.Equal("", pile.Label.text);
        Assert.True(grid.IsInWinState());
    }

    [Fact]
    public void MothersBurialSwitchesRunTheirActionsAndWinWhenAllAreRight()
    {
        GameHost.Boot();
        Z.MothersBurialController game = null;
        var switches = new List<Switch>();
        Scene("Burial", root =>
        {
            game = A<Z.MothersBurialController>(root, "Burial");
            for (int i = 0; i < 2; i++)
            {
                Switch sw = Zone("Grave" + i, root, i * 3, 0).gameObject.AddComponent<Switch>();
                sw.SwitchStates = new List<Transform> { O("Closed", sw.transform).transform, O("Opened", sw.transform).transform };
                // Each switch starts at state 0, Closed, and is right at state 1, Opened.
                sw.CurrentState = 0; sw.RightState = 1;
                sw.gameObject.AddComponent<Z.Mothers_Burial_Switch>().Action = Act(root, "Open" + i);
                switches.Add(sw);
            }
            game.Switches = switches;
        });
        // Executing switch 1's action before the start is expected to bring that switch up already
        // in state 1.
        switches[1].GetComponent<Z.Mothers_Burial_Switch>().Action.Execute();
        game.StartMinigame();
        Assert.Equal(1, switches[1].CurrentState);
        Assert.False(game.IsInWinState());
        // Opening the last wrong switch shows its Opened state, runs its action and wins.
        Tap(switches[0]);
        StandIn.Frame();
        Assert.True(switches[0].SwitchStates[1].gameObject.activeSelf);
        Assert.True(Done(switches[0].GetComponent<Z.Mothers_Burial_Switch>().Action));
        Assert.True(game.IsInWinState());
    }

    [Fact]
    public void GateLettersKeepsTheTutorialBackgroundHidden()
    {
        GameHost.Boot();
        GameObject background = null;
        // The background needs the "BgTutorial" tag for the minigame to hide it.
        Scene("GateLetters", root => { (background = O("Bg", root)).tag = "BgTutorial"; O("Letters", root).AddComponent<GateLettersMinigame>(); });
        Assert.False(background.activeSelf);
        // Turning it back on is undone within one frame.
        background.SetActive(true);
        StandIn.Frame();
        Assert.False(background.activeSelf);
    }

    [Fact]
    public void SpringsShowTheSpringThatFitsTheGapWhileTheSliderMoves()
    {
        GameHost.Boot();
        Z.Springs springs = null; Z.Spring small = null, big = null;
        Scene("Springs", root =>
        {
            GameObject lid = O("Lid", root, 0, 1);
            lid.AddComponent<BoxCollider2D>().size = Vector2.one;
            // The lid slides along a path from (0, 0) to (0, 4) and starts at y = 1; the edge is
            // at the origin.
            lid.AddComponent<DG.Tweening.DOTweenPath>().wps = new List<Vector3> { new Vector3(0, 0), new Vector3(0, 4) };
            lid.AddComponent<DragableObject>(); lid.AddComponent<PuzzleSlider>(); lid.AddComponent<Z.SpringItem>();
            springs = A<Z.Springs>(root, "Springs");
            springs.Item = lid.transform; springs.Edge = O("Edge", root).transform;
            (small = A<Z.Spring>(springs.transform, "Small", 3, 0)).GetComponent<BoxCollider2D>().size = new Vector2(1, 1);
            (big = A<Z.Spring>(springs.transform, "Big", 3, 0)).GetComponent<BoxCollider2D>().size = new Vector2(1, 3);
            springs.SpringsList = new List<Z.Spring> { small, big };
        });
        // With a gap of 1, only the 1-unit spring is shown.
        Assert.True(small.gameObject.activeSelf);
        Assert.False(big.gameObject.activeSelf);
        Drag(springs.Item, new Vector2(0, 2), new Vector2(0, 3));
        Assert.True(big.gameObject.activeSelf);
        Assert.False(small.gameObject.activeSelf);
        // At a gap of 3 the 3-unit spring is shown, centred halfway up the gap at y = 1.5.
        Assert.Equal(1.5f, big.transform.position.y, 2);
        Drag(springs.Item, new Vector2(0, 4));
        Assert.Equal(4f / 3f, big.transform.localScale.y, 2);   // the gap over the unstretched height
    }

    [Fact]
    public void SpringsStretchTheSpringToTheGap()
    {
        GameHost.Boot();
        Z.Spring spring = null;
        Scene("Springs", root =>
        {
            var springs = A<Z.Springs>(root, "Springs");
            // The lid is 337.5 units above the edge, and the spring's unstretched height is 300.
            springs.Item = O("Lid", root, 0, 337.5f).transform; springs.Edge = O("Edge", root).transform;
            springs.SpringsList.Add(spring = A<Z.Spring>(springs.transform, "Spring"));
            spring.GetComponent<BoxCollider2D>().size = new Vector2(100, 300);
        });
        // 337.5 / 300 = 1.125 is the stretch along y.
        Assert.Equal(1.125f, spring.transform.localScale.y, 3);
    }

    [Fact]
    public void PaintingDebugStartsTheGameAndResetColorsForgetsTheSavedColours()
    {
        GameHost.Boot();
        MothersPaintingMinigameController game = null;
        Scene("Painting", root =>
        {
            game = A<MothersPaintingMinigameController>(root, "Painting");
            game.MyParts.Add(A<tk2dSprite>(root, "Wall").gameObject.AddComponent<PaintingPart>());
            A<PaintingDebug>(root, "Debug").Controller = game;
        });
        // The debug component starts the game after a delay: not active at first, active after one
        // second.
        Assert.False(game.IsActivated);
        StandIn.Run(1f);
        Assert.True(game.IsActivated);
        game.MyParts[0].SetColor(Color.green);
        // Saving stores the part's colour under keys built from the part name, such as
        // "Wall_Color_a".
        game.SaveGame();
        game.ResetColors();
        // After ResetColors the saved alpha key no longer exists at the scene's location.
        Assert.False(Profile.IsLocalVarExist("Wall_Color_a", SceneOf(game)));
    }
}
