// Scene scripts of particular levels and menus: drag-to-zoom AHO scenes, the hard noughts-and-crosses
// computer, the e-mail minigame's buttons, bonus/credits buttons and small scene helpers.
using System.Collections.Generic;
using System.Linq;
using Adv;
using Minigames;
using Minigames.Email;
using PRIRATIX;
using UnityEngine;
using Xunit;
using ZENNOTO;
using static Game.Tests.HiddenObjectTests;
using static Game.Tests.HudTests;

namespace Game.Tests
{
    public class SceneScriptTests
    {
        static bool Loaded(string scene) => PRIRATIX.SceneManager.IsSceneLoaded(scene);

        // A zoom opener: an action holder with a 2x2 area the dragged item is tested against.
        static advActionMB Zoom(string name, string scene, float x, float y)
        {
            // The holder sits at (x, y, 0), and its 2x2 BoxCollider2D spans x-1..x+1 and y-1..y+1,
            // so a drag must end within one unit of that point to hit it.
            advActionMB mb = ActionMB(name, Action(name, scene), null, true, new Vector3(x, y, 0));
            mb.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
            return mb;
        }

        // Presses on the item and drags it through the world points, releasing at the end if asked.
        static void Drag(Component item, bool release, params Vector3[] path)
        {
            // Pointer positions are screen coordinates, so the item's start and each path point
            // are projected through Camera.main.
            Vector3 from = Camera.main.WorldToScreenPoint(item.transform.position);
            StandIn.MouseMove(from);
            StandIn.MouseDown();
            foreach (Vector3 p in path)
            {
                Vector3 to = Camera.main.WorldToScreenPoint(p);
                // Each leg is split into ten steps with one frame apiece: at i = 5 the pointer is
                // halfway along, and at i = 10 it lands exactly on the target.
                for (int i = 1; i <= 10; i++)
                {
                    StandIn.Frame();
                    StandIn.MouseMove(Vector3.Lerp(from, to, i / 10f));
                }
                // The next leg starts where this one ended, not at the item's start.
                from = to;
            }
            // These two frames let the drag code see the final position. With release false the
            // button stays down, so a test can check the held state and release it itself.
            StandIn.Frame(2);
            if (!release) return;
            StandIn.MouseUp();
            StandIn.Frame(2);
        }

        [Fact]
        public void ReceptionShaverOpensTheBoxZoomAndIsPutAwayWhenTheBoxOpens()
        {
            GameHost.Boot();
            advActionMB box = null, open = null;
            DragableObject shaver = null;
            LoadLevel("Reception", () =>
            {
                box = Zoom("Move_Box", "Reception", 3, 0);
                open = ActionMB("BoxOpen", Action("BoxOpen", "Reception"));
                shaver = Obj<DragableObject>("drag_AR_shaver", null, new Vector3(-3, 0, 0), true);
                var aho = Late<ReseptionAHO>("AHO", a => { a.Move_Box = box; a.drag_AR_shaver = shaver.gameObject; });
                return Level(box.gameObject, open.gameObject, aho.gameObject, shaver.gameObject);
            });
            // One frame after loading, before the drag begins.
            StandIn.Frame();
            // The shaver is held over the box without being released, so the box zoom must already
            // run during the drag.
            Drag(shaver, false, box.transform.position);
            Assert.True(box.Action.GetExecuted());
            // The item is on layer 17 while held and back on 0 after MouseUp, and it stays active.
            Assert.Equal(17, shaver.gameObject.layer);
            StandIn.MouseUp();
            StandIn.Frame(2);
            Assert.Equal(0, shaver.gameObject.layer);
            Assert.True(shaver.gameObject.activeSelf);

            // Running the BoxOpen action is what puts the shaver away, checked one frame later.
            open.Execute();
            StandIn.Frame();
            Assert.False(shaver.gameObject.activeSelf);
        }

        [Fact]
        public void TreeHousePiecesOpenTheMinigameZoomAndTheScoopOnlyTheCoffer()
        {
            GameHost.Boot();
            advActionMB mg = null, coffer = null, close = null;
            DragableObject piece = null, scoop = null;
            LoadLevel("TreeHouse", () =>
            {
                mg = Zoom("ZoomMG", "TreeHouse", 3, 2);
                coffer = Zoom("ZoomCoffer", "TreeHouse", 3, -2);
                close = ActionMB("Close_Zoom", Action("Close_Zoom", "TreeHouse"));
                piece = Obj<DragableObject>("drag_MTH_Piece_1", null, new Vector3(-3, 2, 0), true);
                scoop = Obj<DragableObject>("drag_MTH_scoop", null, new Vector3(-3, -2, 0), true);
                var aho = Late<TreeHouseAHO>("AHO", a => { a.ZoomMG = mg; a.ZoomCoffer = coffer; });
                return Level(mg.gameObject, coffer.gameObject, close.gameObject, aho.gameObject, piece.gameObject, scoop.gameObject);
            });
            StandIn.Frame();
            // Released over the minigame zone, the scoop triggers neither ZoomMG nor Close_Zoom.
            Drag(scoop, true, mg.transform.position);
            Assert.False(mg.Action.GetExecuted());
            Assert.False(close.Action.GetExecuted());
            // Held over the coffer zone, the scoop does open the coffer zoom.
            Drag(scoop, false, coffer.transform.position);
            Assert.True(coffer.Action.GetExecuted());
            Assert.Equal(17, scoop.gameObject.layer);
            StandIn.MouseUp();
            StandIn.Frame(2);
            Assert.Equal(0, scoop.gameObject.layer);

            // A piece released over the minigame zone runs both Close_Zoom and ZoomMG.
            Drag(piece, true, mg.transform.position);
            Assert.True(close.Action.GetExecuted());
            Assert.True(mg.Action.GetExecuted());
        }

        [Fact]
        public void HardNoughtsAndCrossesComputerTakesTheCentreBlocksTheLineAndItsOwnLineRestartsTheRound()
        {
            GameHost.Boot();
            mgHrestikNolikController game = null;
            LoadLevel("Hrestik", () => new[] { Late<mgHrestikNolikController>("Board", g =>
            {
                g.hrestikPrefab = Prefab("Cross", g.transform); g.nolikkPrefab = Prefab("Nought", g.transform);
                g.zones = new List<GameObject>();
                for (int c = 0; c < 9; c++)
                {
                    // Cell c sits at column c % 3 and row c / 3, two units apart and centred on
                    // the origin: cell 0 at (-2, -2), cell 4 at (0, 0), cell 8 at (2, 2).
                    GameObject zone = Go("Cell" + c, g.transform, new Vector3(c % 3 * 2 - 2, c / 3 * 2 - 2, 0), true);
                    zone.AddComponent<ClickableObject>(); zone.AddComponent<MeshRenderer>();
                    g.zones.Add(zone);
                }
                game = g;
            }).gameObject }.Concat(Level()).ToArray());
            game.StartMinigame();
            // Maps a cell number to (column, row) in the same layout; for example 5 gives (2, 1).
            System.Func<int, HrestikNolikFigure> at = c => game.GetFigureByIndices(c % 3, c / 3);
            ClickOn(game.zones[0].transform);
            // Each player move is followed by 1.1 s of run time before the computer's reply is
            // checked.
            StandIn.Run(1.1f);
            Assert.Equal(HrestikNolikFigure.Hrestik, at(0));
            // After a cross at 0, the computer answers in the centre.
            Assert.Equal(HrestikNolikFigure.Nolik, at(4));
            ClickOn(game.zones[1].transform);
            StandIn.Run(1.1f);
            // Crosses at 0 and 1 threaten the row 0-1-2, and the computer blocks at 2.
            Assert.Equal(HrestikNolikFigure.Nolik, at(2));
            // The computer now holds 2 and 4: it completes its own line at 6, which only restarts the round.
            ClickOn(game.zones[5].transform);
            StandIn.Run(1.1f);
            Assert.Equal(HrestikNolikFigure.Nolik, at(6));
            // Cells 2, 4 and 6 form the diagonal from (2, -2) to (-2, 2). Completing it is not a
            // win state, and 1.2 s later every cell is empty and the centre cell is clickable
            // again.
            Assert.False(game.IsInWinState());
            StandIn.Run(1.2f);
            Assert.All(Enumerable.Range(0, 9), c => Assert.Equal(HrestikNolikFigure.Unknown, at(c)));
            Assert.True(game.zones[4].GetComponent<ClickableObject>().enabled);
        }
            [Fact]
        public void EmailButtonsCloseTheErrorTheLetterAndTheMailboxAndCancelLeaves()
        {
            GameHost.Boot();
            AuthenticationController login = null;
            AuthenticationButton enter = null;
            boEmailMG_ErrorClickBtn errorOk = null;
            GameObject hint = null;
            MailboxVisual inbox = null;
            LetterVisual reader = null;
            LetterCloseButton close = null;
            MailboxLogoutButton logout = null;
            Admissions_Email_CancelButton cancel = null;
            LoadLevel("Email", () =>
            {
                // One mailbox with one letter; the names typed at login are later matched against
                // this Name and Surname.
                var box = ScriptableObject.CreateInstance<Mailbox>();
                box.Name = "John"; box.Surname = "Smith";
                var letter = ScriptableObject.CreateInstance<Letter>();
                letter.RefName = "Hello";
                box.Letters = new List<Letter> { letter };
                GameObject root = Go("EmailMG");
                root.AddComponent<MailboxesContainer>().Mailboxes.Add(box);
                root.AddComponent<MailboxController>();
                login = Obj<AuthenticationController>("Login", root.transform);
                login.NameInput = Obj<UILabel>("Name", root.transform).gameObject;
                login.SurnameInput = Obj<UILabel>("Surname", root.transform).gameObject;
                (enter = Button<AuthenticationButton>("Enter", root.transform, -4, -3)).ControllerAuthentication = login;
                hint = Go("Hint", root.transform);
                // While the error window is shown, it disables the Enter button and hides the
                // hint; closing it restores both.
                login.ErrorWindow = Late<boEmailMG_DisableObjects>("Error", d => { d.ButtonsToDisable.Add(enter); d.ObjectsToDisable.Add(hint); }, root.transform).gameObject;
                (errorOk = Button<boEmailMG_ErrorClickBtn>("ErrorOk", login.ErrorWindow.transform, -4, 3)).WindowObject = login.ErrorWindow;
                inbox = Obj<MailboxVisual>("Inbox", root.transform);
                var row = Button<MailboxLetterButton>("Row", inbox.transform, 0, 2);
                row.mailbox = inbox;
                // The row carries the inbox's only letter place, so pressing LettersPlaces[0]
                // presses this row.
                inbox.LettersPlaces.Add(row.gameObject.AddComponent<LetterPlace>());
                (logout = Button<MailboxLogoutButton>("Logout", inbox.transform, 4, -3)).mailbox = inbox;
                reader = Obj<LetterVisual>("Reader", root.transform);
                reader.LetterPlace = Obj<LetterPlace>("Page", reader.transform);
                (close = Button<LetterCloseButton>("Close", reader.transform, 2, 0)).letter = reader;
                var email = Obj<Admissions_Email>("Email", root.transform);
                email.ExitAction = ActionMB("Email_Exit", Action("Email_Exit", "Email"), root.transform);
                (cancel = Button<Admissions_Email_CancelButton>("Cancel", root.transform, 4, 3)).EmailController = email;
                // Every other object is created under root, so returning root and the UI camera
                // carries the whole minigame.
                return new[] { UICam().gameObject, root };
            });
            StandIn.Frame();
            Assert.True(enter.GetComponent<UIButton>().isEnabled && hint.activeSelf);

            // Pressed with both labels empty, the login fails: the error window opens, Enter is
            // disabled and the hint is hidden.
            Press(enter);
            Assert.True(login.ErrorWindow.activeSelf);
            Assert.False(enter.GetComponent<UIButton>().isEnabled || hint.activeSelf);
            Press(errorOk);
            Assert.False(login.ErrorWindow.activeSelf);
            Assert.True(enter.GetComponent<UIButton>().isEnabled && hint.activeSelf);

            // With the mailbox's name and surname typed in, the next press opens the inbox instead
            // of the error.
            login.NameInput.GetComponent<UILabel>().text = "John"; login.SurnameInput.GetComponent<UILabel>().text = "Smith";
            Press(enter);
            Assert.True(inbox.gameObject.activeSelf);
            Press(inbox.LettersPlaces[0]);
            Assert.True(reader.gameObject.activeSelf);
            Press(close);
            Assert.False(reader.gameObject.activeSelf);
            Press(logout);
            Assert.False(inbox.gameObject.activeSelf);

            // Cancel runs the Email_Exit action that Admissions_Email holds as ExitAction.
            Press(cancel);
            Assert.True(cancel.EmailController.ExitAction.Action.GetExecuted());
        }
            [Fact]
        public void TutorialNoTurnsHelpOffTellsListenersAndClosesTheQuestion()
        {
            GameHost.Boot();
            Btn_TutorialNo no = null;
            int answers = 0;
            // Counts each raise of the static OnAnswer event.
            Btn_TutorialNo.OnAnswer += () => answers++;
            GameHost.AddScene("Question", () => new[] { UICam().gameObject, (no = Button<Btn_TutorialNo>("No")).gameObject });
            PRIRATIX.SceneManager.Instance.LoadPanel("Question");
            StandIn.Frame(2);
            Assert.True(Loaded("Question"));
            Press(no);
            Assert.False(Loaded("Question"));
            // The var must be stored, not only read back as false, and its stored value must be
            // false.
            Assert.True(Profile.IsGlobalVarExist("InteractiveHelp", false));
            Assert.False(Profile.LoadGlobalVar<bool>("InteractiveHelp", false));
            Assert.Equal(1, answers);
        }

        [Fact]
        public void SingleLevelModeChangerPutsTheGameInTheModeItHolds()
        {
            GameHost.Boot();
            // The changer copies its IsSingleLevelMode flag onto GameManager when the level loads.
            LoadLevel("Test_Level", () => Level(Late<SingleLevelModeChanger>("Mode", m => m.IsSingleLevelMode = true).gameObject));
            Assert.True(GameManager.Instance.IsSingleLevelMode);
        }

        [Fact]
        public void SpringsAppearOnceTheirActionRunsAndStayOnTheNextVisit()
        {
            GameHost.Boot();
            advActionMB set = null;
            GameObject springs = null;
            // The builder is reused for both loads, so set and springs always refer to the objects
            // of the latest load.
            System.Func<GameObject[]> scene = () =>
            {
                set = ActionMB("SetSprings", Action("SetSprings", "Springs_MG"));
                springs = Go("Springs");
                return Level(set.gameObject, springs, Late<SpringsState>("State", s => { s.SetSptingsAction = set; s.Springs = springs; }).gameObject);
            };
            LoadLevel("Springs_MG", scene);
            // The springs start hidden until SetSprings has run.
            Assert.False(springs.activeSelf);
            set.Execute();
            StandIn.Frame();
            Assert.True(springs.activeSelf);

            // After an unload and a fresh build, the new springs come up active without the action
            // running again, so the state outlives the unload.
            PRIRATIX.SceneManager.Instance.UnloadScene("Springs_MG", true);
            StandIn.Frame(2);
            LoadLevel("Springs_MG", scene);
            Assert.True(springs.activeSelf);
        }

        [Fact]
        public void InstructionLabelShowsTheScenesInstructionAndHidesWithoutOne()
        {
            GameHost.Boot();
            MinigameInstructionLabel label = null;
            // Each call builds a new label with a Localize component, which the label fills with a
            // term or leaves alone.
            System.Func<MinigameInstructionLabel> make = () => Late<MinigameInstructionLabel>("Instruction label", l => l.gameObject.AddComponent<I2.Loc.Localize>());
            LoadLevel("Pairs", () =>
            {
                var instruction = Obj<MinigameInstruction>("Instruction");
                // _textID is non-public, so it is set through reflection.
                typeof(MinigameInstruction).GetField("_textID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(instruction, "MG/Pairs_Instruction");
                return Level(instruction.gameObject, (label = make()).gameObject);
            });
            Assert.True(label.gameObject.activeSelf);
            Assert.Equal("MG/Pairs_Instruction", label.GetComponent<I2.Loc.Localize>().Term);

            PRIRATIX.SceneManager.Instance.UnloadScene("Pairs", true);
            StandIn.Frame(2);
            // Swap holds no MinigameInstruction, so the new label hides itself.
            LoadLevel("Swap", () => Level((label = make()).gameObject));
            Assert.False(label.gameObject.activeSelf);
        }

        [Fact]
        public void FirstMainMenuLaunchSelectsTheHOModeOnlyOnce()
        {
            GameHost.Boot();
            advAction mode = Action("HOModeSelect", "Gate_Start");
            // The action is registered under Gate_Start so the component can find it by the scene
            // and name it is given.
            advActionsManager.GetInstance().Actions["Gate_Start"] = new List<advAction> { mode };
            System.Func<GameObject[]> menu = () => new[]
            {
                Late<boAHOActivateByDefault>("First", b => { b.HOModeSelectActionName = "HOModeSelect"; b.HOModeSelectActionSceneName = "Gate_Start"; }).gameObject
            };
            LoadLevel("MainMenu", menu);
            StandIn.Frame();
            Assert.True(mode.GetExecuted());

            // Cleared before the second launch, so a second run would show up as executed; it must
            // not.
            mode.SetExecuted(false);
            PRIRATIX.SceneManager.Instance.UnloadScene("MainMenu", true);
            StandIn.Frame(2);
            LoadLevel("MainMenu", menu);
            StandIn.Frame();
            Assert.False(mode.GetExecuted());
        }

        [Fact]
        public void BonusButtonsOpenTheWallpaperAndStartThePuzzlesAsASingleLevel()
        {
            GameHost.Boot();
            WallpaperBtn wall = null;
            Bonus_PuzzlesStart puzzles = null;
            GameHost.AddScene("Wallpapers_Forest", () => new[] { Go("Forest") });
            GameHost.AddScene("Bonus_Puzzles", () => Level());
            LoadLevel("Bonus_Materials", () => new[]
            {
                UICam().gameObject, (wall = Button<WallpaperBtn>("Wallpaper", null, -3, 0)).gameObject, (puzzles = Button<Bonus_PuzzlesStart>("Puzzles", null, 3, 0)).gameObject
            });
            // Both scene names are assigned after loading and before either press.
            wall.FullscreenImageSceneName = "Wallpapers_Forest";
            puzzles.SceneName = "Bonus_Puzzles";
            Press(wall);
            Assert.True(Loaded("Wallpapers_Forest"));
            Press(puzzles);
            // Three seconds let the puzzle scene finish loading, and that path also turns on
            // single level mode.
            StandIn.Run(3f);
            Assert.True(GameManager.Instance.IsSingleLevelMode);
            Assert.True(Loaded("Bonus_Puzzles"));
        }

        [Fact]
        public void CreditsAndBloodyIntroductionPlayTheirCutsceneThenOpenTheirMenus()
        {
            GameHost.Boot();
            // Each cutscene lasts a fixed 1 s. Since C# 5, cut is a fresh variable on each
            // iteration, so each builder captures its own name, as panel does below.
            foreach (string cut in new[] { "Main_Credits", "Main_Bloody_Introduction" })
                GameHost.AddScene(cut, () =>
                {
                    var c = Go(cut).AddComponent<advCutscene>();
                    c.FixedDuration = true; c.Duration = 1f;
                    return new[] { c.gameObject };
                });
            foreach (string panel in new[] { "MainMenu", "Bonus_Materials", "Deleted_Scenes" }) GameHost.AddScene(panel, () => new[] { Go(panel + " panel") });
            boButton_Credits credits = null;
            BloodyIntroductionButton bloody = null;
            GameHost.AddScene("Options", () => new[] { UICam().gameObject, (credits = Button<boButton_Credits>("Credits", null, -3, 0)).gameObject, (bloody = Button<BloodyIntroductionButton>("Bloody", null, 3, 0)).gameObject });
            PRIRATIX.SceneManager.Instance.LoadPanel("Options");
            StandIn.Frame(2);

            Press(credits);
            // Half a second in, the credits are playing and the main menu is not yet open. Three
            // seconds later the cutscene has ended and MainMenu is loaded.
            StandIn.Run(0.5f);
            Assert.True(Loaded("Main_Credits"));
            Assert.False(Loaded("MainMenu"));
            StandIn.Run(3f);
            Assert.True(Loaded("MainMenu"));
            Assert.False(Loaded("Main_Credits"));

            PRIRATIX.SceneManager.Instance.LoadPanel("Options");
            StandIn.Frame(2);
            Press(bloody);
            StandIn.Run(0.5f);
            Assert.True(Loaded("Main_Bloody_Introduction"));
            StandIn.Run(3f);
            // The bloody introduction ends by opening two panels, Bonus_Materials and
            // Deleted_Scenes, rather than the main menu.
            Assert.True(Loaded("Bonus_Materials") && Loaded("Deleted_Scenes"));
            Assert.False(Loaded("Main_Bloody_Introduction"));
        }
            [Fact]
        public void DroppedPuzzlePiecePushesTheLoosePieceItLandsOnAside()
        {
            GameHost.Boot();
            DragableObject a = null, b = null;
            System.Func<string, float, DragableObject> piece = (name, x) =>
            {
                // Pieces use large world units: 100x100 colliders at y 400, at the x given.
                GameObject go = Go(name, null, new Vector3(x, 400, 0));
                go.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
                var drag = go.AddComponent<DragableObject>();
                // With SetReturnBack(false), a released piece stays where it was dropped.
                drag.SetReturnBack(false);
                return drag;
            };
            LoadLevel("Puzzle", () =>
            {
                GameObject[] level = Level();
                Camera cam = level[0].GetComponent<Camera>();
                // An orthographic size of 360 centred at (640, 360) makes the view span y 0 to 720
                // around x 640.
                cam.orthographicSize = 360;
                cam.transform.position = new Vector3(640, 360, -10);
                a = piece("A", 300); b = piece("B", 700);
                return level.Concat(new[] { a.gameObject, b.gameObject, Late<PuzzleItemDisplace>("Displace", d => d.dragItem = new[] { a, b }).gameObject }).ToArray();
            });
            // A is dropped near (650, 430), 50 units left of and 30 above B's centre at (700,
            // 400), so the two 100x100 boxes overlap.
            Drag(a, true, new Vector3(650, 430, 0));
            Vector3 dropped = a.transform.position;
            // Checked against a range, because the drop point passes through projected screen
            // positions.
            Assert.True(dropped.x > 600 && dropped.x < 700 && dropped.y > 400 && dropped.y < 450, dropped.ToString());
            StandIn.Run(0.5f);
            // Half a second later A has not moved, so only the loose piece is pushed.
            Assert.Equal(dropped, a.transform.position);
            // B moves one piece width right and one piece height down from A: with A at (650,
            // 430), B ends near (750, 330).
            Assert.Equal(dropped.x + 100, b.transform.position.x, 1);
            Assert.Equal(dropped.y - 100, b.transform.position.y, 1);
        }
            [Fact]
        public void NewFactFliesFromTheClickIntoTheDiaryAndItsTextIsWrittenAgain()
        {
            GameHost.Boot();
            var facts = ScriptableObject.CreateInstance<Collection>();
            facts.Name = "Facts"; facts.NotificationEnabledSerialized = true;
            var fact = ScriptableObject.CreateInstance<CollectionItem>();
            fact.Name = "Fact1"; fact.Collection = facts; fact.NotificationEnabled = true;
            facts.GetAllItems().Add(fact);
            // The fact is marked collected and new, so loading the diary plays the collect effect
            // for it.
            facts.SetItemCollected(fact, true, true);
            facts.SetNewItemInCollection(fact);
            // The card prefab has a Background child, which is tracked below to follow where the
            // effect places the card.
            GameObject card = Prefab("FactCard");
            Go("Background", card.transform);
            fact.ItemPrefab = card.transform;
            UILabel pencil = null;
            Transform diaryRoot = null;
            boCollectFactEffect diary = null;
            LoadLevel("Diary", () =>
            {
                diaryRoot = Go("DiaryRoot").transform;
                pencil = Obj<UILabel>("Pencil", diaryRoot);
                pencil.tag = "PencilText"; pencil.text = "A fact";
                diary = Late<boCollectFactEffect>("Diary", e =>
                {
                    e.GetComponent<CollectionVisual>().collection = facts;
                    Obj<CollectionItemPlace>("Place", e.transform);
                    e.MoveToCenterEffectPrefab = Prefab<gzEffect>("ToCenter", diaryRoot);
                    e.DiaryFadeinEffectPrefab = Prefab<gzEffect>("FadeIn", diaryRoot);
                    e.MoveToFinishEffectPrefab = Prefab<gzEffect>("ToPlace", diaryRoot);
                }, diaryRoot);
                return Level(diaryRoot.gameObject);
            });
            // The first child of the item place is the card copy made when the scene loaded;
            // Background must end up under it.
            Transform cardCopy = diary.GetComponentInChildren<CollectionItemPlace>(true).transform.GetChild(0);
            Transform background = Object.FindObjectsOfType<Transform>().Single(t => t.name == "Background");
            bool flew = false, hidden = false, emptied = false;
            // The 180 frames cover the whole effect. Each flag records whether its stage ever
            // happened: Background under diaryRoot mid-flight, the diary hidden, and the pencil
            // text emptied.
            for (int i = 0; i < 180; i++)
            {
                flew |= background.parent == diaryRoot;
                hidden |= !diary.gameObject.activeSelf;
                emptied |= pencil.text == "";
                StandIn.Frame();
            }
            Assert.True(flew && hidden && emptied);
            // Afterwards Background is back under the card copy, the diary is shown and the pencil
            // text is written again.
            Assert.Same(cardCopy, background.parent);
            Assert.True(diary.gameObject.activeSelf);
            Assert.Equal("A fact", pencil.text);
            // Background's x matches the last click position mapped into the world.
            Assert.Equal(Camera.main.ScreenToWorldPoint(GestureManager.Instance.LastClickPosition).x, background.position.x, 2);
        }
    }
}
