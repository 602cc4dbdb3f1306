using Privador.UI;
using UnityEngine;
using UnityEngine.UI;
using B = GameHostProgram.Build;
using Arena = Privador.GameConsts.Enums.Scenes;
using Players = Privador.GameConsts.Enums.Players;

namespace GameHostProgram
{
    public static partial class MainMenuScene
    {
        // The Arcade screen (inactive until opened, so its arenas start downloading when first shown), the
        // camera, and CommonElements with the fighter models that the Arcade and Tournament screens share.
        static partial void BuildArcade(Transform screens)
        {
            B.Node("Main Camera", null).AddComponent<Camera>().gameObject.tag = "MainCamera";
            CommonElements common = B.Add<CommonElements>("CommonElements", null);
            common.player1ModelGroup = Models("Player1Models", common.transform, Players.Akira);
            common.player2ModelGroup = Models("Player2Models", common.transform, Players.Johny, Players.Ismail, Players.Ganpat, Players.Ghodpade);
            // Player 1's models stand on the camera's left, player 2's on its right.
            common.player1ModelGroup.transform.position = new Vector3(-1.5f, 0f, 5f);
            common.player2ModelGroup.transform.position = new Vector3(1.5f, 0f, 5f);

            GameObject go = B.Inactive(B.Ui("ArcadeScreen", screens));
            Transform screen = go.transform;
            Stats("Player1Stats", screen);
            Stats("Player2Stats", screen);
            B.Text("Player1Name", screen);
            B.Text("Player2Name", screen);
            B.Button("LeftArrow1", screen);
            B.Button("RightArrow1", screen);
            Button unlock = B.Button("UnlockPlayer2", screen);
            B.Text("Text", unlock.transform);
            B.Button("Btn_Credits", screen);
            Transform panel = B.Ui("Panel", screen).transform;
            B.Button("Fight", panel, "Fight");

            // The arena strip: a ScrollRect over three arenas; its OnValueChanged is wired to LevelSelection.
            GameObject strip = B.Ui("LevelSelection", panel);
            strip.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 100f);
            RectTransform content = B.Ui("Panel", strip.transform).GetComponent<RectTransform>();
            content.sizeDelta = new Vector2(1800f, 100f);
            Scrollbar bar = B.Ui("Scrollbar", strip.transform).AddComponent<Scrollbar>();
            ScrollRect scroll = strip.AddComponent<ScrollRect>();
            scroll.content = content;
            scroll.horizontalScrollbar = bar;
            Image[] images = new Image[3];
            Sprite[] sprites = new Sprite[3];
            Arena[] arenas = { Arena.BasketBall, Arena.Dockyard, Arena.BoxingRing };
            // The links the downloadable arenas remember as their bundles until a download saves another.
            string[] links = { string.Empty, Privador.GameConsts.Links.dockyardURL, Privador.GameConsts.Links.boxingRingURL };
            for (int i = 0; i < 3; i++)
            {
                images[i] = B.Image(arenas[i].ToString(), content);
                SceneDownloader downloader = images[i].gameObject.AddComponent<SceneDownloader>();
                downloader.sceneID = arenas[i];
                downloader.saveURLLocally = i > 0;
                downloader.associatedURL = links[i];
                // The download's progress bar, shown by SceneDownloader while it runs.
                downloader.filler = B.Image("Filler", B.Inactive(B.Ui("Progress", images[i].transform)).transform);
                B.Inactive(B.Ui("LoadingCircle", images[i].transform));
                B.Inactive(B.Text("InternetWarning", images[i].transform, "No internet connection").gameObject);
                sprites[i] = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);
                sprites[i].name = arenas[i] + "Enabled";
            }
            B.Button("Loc2Lock", images[1].transform, "7500");
            B.Button("Loc3Lock", images[2].transform, "15000");
            LevelSelection levels = strip.AddComponent<LevelSelection>();
            levels.locationImages = images;
            levels.enabledSprites = sprites;
            scroll.onValueChanged.AddListener(position => levels.OnValueChanged());

            ArcadeScreen arcade = go.AddComponent<ArcadeScreen>();
            arcade.screenID = UIEnums.UIScreenID.Arcade;
            arcade.lock2 = unlock.gameObject;
            // The menu's daily quest panel, whose challenge text the Arcade screen reads.
            Transform challenge = B.Image("DailyChallenge", screens.parent.Find("DailyQuest")).transform;
            B.Text("Text", B.Image("Image", challenge).transform);
            arcade.dailyQuest = challenge.parent.gameObject;
        }

        // A model group: one UICharacter per fighter, each with an Animator and a "Body_geo" renderer.
        private static GameObject Models(string name, Transform parent, params Players[] fighters)
        {
            GameObject group = B.Node(name, parent);
            foreach (Players fighter in fighters)
            {
                GameObject model = B.Node(fighter.ToString(), group.transform);
                model.AddComponent<Animator>();
                B.Add<SkinnedMeshRenderer>("Body_geo", model.transform).sharedMaterial = new Material(Shader.Find("Standard"));
                model.AddComponent<UICharacter>().playerName = fighter;
            }
            return group;
        }

        // A stats panel: one bar per ability, in PlayerAbilities order, each with a fill "Image" and a "Text".
        private static void Stats(string name, Transform parent)
        {
            Transform stats = B.Ui(name, parent).transform;
            foreach (string ability in new[] { "Attack", "Health", "Special" })
            {
                Transform bar = B.Ui(ability, stats).transform;
                B.Image("Image", bar);
                B.Text("Text", bar);
            }
        }
    }
}
