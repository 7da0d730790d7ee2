/*
 * Builds each of the game's three scenes in code when the engine loads it by name. Register ties
 * each name to a builder method. Every builder begins with Common, which empties the shared Panels
 * and Buttons lists and adds the camera and the fader. The builders then create objects through Go
 * and Add and fill the scripts' public fields with them. They also record the panels and buttons
 * that Program prints and presses. The tile and level-button prefabs are objects built the same
 * way and passed to Engine.Prefab.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's three scenes in code, as the editor would hold them: their objects, the fields
/// that the scripts read, the prefabs and the buttons.
/// </summary>
static class Scenes
{
    /// <summary>
    /// The objects that are printed as "[name]" while they are active in the hierarchy.
    /// </summary>
    public static readonly List<GameObject> Panels = new List<GameObject>();
    /// <summary>
    /// Press is the action that a click command runs. The name has no "Button" suffix, although the
    /// object's name does.
    /// </summary>
    public static readonly List<(string name, GameObject obj, Action press)> Buttons = new List<(string, GameObject, Action)>();

    /// <summary>
    /// Green marks a used-up tile and a completed level, red a wrong word, and yellow an already
    /// played word and the current level.
    /// </summary>
    static readonly Color Green = new Color(0.3f, 0.8f, 0.3f), Red = new Color(0.9f, 0.2f, 0.2f), Yellow = new Color(0.9f, 0.8f, 0.2f);

    public static void Register()
    {
        // These names must match the ones passed to LoadScene, such as "MainMenu" in Program.
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("PlayScene", PlayScene);
        Engine.RegisterScene("LevelSelection", LevelSelection);
    }

    static void MainMenu()
    {
        Common();
        Add<GameSetup>("GameSetup");
        Add<XPManager>("XPManager");
        var sound = Add<SoundManager>("SoundManager");
        sound.click = Add<AudioSource>("Click", sound.transform);
        var menu = Add<MainMenuController>("MainMenu");
        menu.xpBar = XPBar(null);
        Button("Play", null, menu.Play);
    }

    static void PlayScene()
    {
        Common();
        var gm = Add<GamePlayManager>("GameManager");
        // TouchRaycaster finds the manager with GetComponent in Awake, so it has to sit on the
        // same object as GamePlayManager.
        var touch = gm.gameObject.AddComponent<TouchRaycaster>();
        gm.tilePrefab = TilePrefab();
        gm.wordDisplay = Add<TextMesh>("Word");
        gm.playedWordsDisplay = Add<TextMesh>("PlayedWords");
        gm.alreadyPlayedMessage = Add<TextMesh>("AlreadyPlayed");
        gm.alreadyPlayedMessage.text = "Already played";
        gm.tooShortMessage = Add<TextMesh>("TooShort");
        gm.tooShortMessage.text = "Too short";
        gm.correctColor = Green;
        gm.wrongColor = Red;
        gm.alreadyPlayedColor = Yellow;
        // The hint label is a child of the Hint button's object, so it is printed and hidden
        // together with that button.
        gm.hintButtonText = Add<Text>("HintText", Button("Hint", null, gm.GiveHint));
        Button("Back", null, gm.Back);
        gm.winSound = Add<AudioSource>("WinSound");
        gm.wrongSound = Add<AudioSource>("WrongSound");
        gm.correctSound = Add<AudioSource>("CorrectSound");
        gm.correctBorder = Panel("CorrectBorder", null);
        gm.longWordPopup = Panel("LongWordPopup", null);
        Label("LongWord", gm.longWordPopup.transform, "Long word!");
        gm.quickWordPopup = Panel("QuickWordPopup", null);
        Label("QuickWord", gm.quickWordPopup.transform, "Quick!");

        var tut = Add<TutorialController>("Tutorial");
        // Popup makes "TutorialPanel" with a "Popup" child holding the text and an OK button that
        // calls Hide, and it returns the popup child through the out argument.
        tut.tutGroup = Popup("Tutorial", tut.transform, "Trace words over neighbouring tiles until every tile is green", tut.Hide, out tut.popup);
        tut.touch = touch;
        gm.tut = tut;

        var tooShort = Add<TooShortController>("TooShortController");
        tooShort.shortGroup = Popup("TooShort", tooShort.transform, "Words need three letters or more", tooShort.Hide, out tooShort.popup);
        tooShort.touch = touch;
        gm.tooShortController = tooShort;

        var store = Add<StoreMenuController>("Store");
        store.storeGroup = Panel("StorePanel", store.transform);
        Label("StoreText", store.storeGroup.transform, "Out of hints");
        Button("Close", store.storeGroup.transform, store.Hide);
        store.touch = touch;
        gm.store = store;

        var lc = Add<LevelCompleteController>("LevelComplete");
        lc.gm = gm;
        // The chained assignment stores the panel both in the controller and in the local used as
        // the parent below.
        GameObject group = lc.levelCompleteGroup = Panel("LevelCompletePanel", lc.transform);
        lc.levelCompleteText = Label("LevelCompleteText", group.transform, "Level Complete!");
        gm.gameOverLevelText = Add<Text>("CompletedLevel", group.transform);
        lc.bestWordsText1 = Add<Text>("Best1", group.transform);
        lc.check1 = Panel("Check1", group.transform);
        lc.bestWordsText2 = Add<Text>("Best2", group.transform);
        lc.check2 = Panel("Check2", group.transform);
        lc.bestWordsText3 = Add<Text>("Best3", group.transform);
        lc.check3 = Panel("Check3", group.transform);
        lc.missedWordsText = Add<Text>("Missed", group.transform);
        lc.additionalWordsText = Add<Text>("Additional", group.transform);
        lc.xpVisual = XPBar(group.transform);
        lc.levelUpGroup = Panel("LevelUpGroup", group.transform);
        // The Claim button is nested under ClaimButton inside LevelUpGroup, so it is listed only
        // while both of those are active.
        lc.claimButton = Go("ClaimButton", lc.levelUpGroup.transform);
        Button("Claim", lc.claimButton.transform, lc.ClaimLevelUpHint);
        lc.nextGroup = Panel("NextGroup", group.transform);
        Button("Next", lc.nextGroup.transform, lc.NextButton);
        gm.lvlComplete = lc;
    }

    static void LevelSelection()
    {
        Common();
        var ui = Add<LevelSelectionUI>("LevelSelection");
        ui.wordCanvasTransform = Go("Canvas", null).transform;
        // The canvas is scaled to a hundredth in x and y.
        ui.wordCanvasTransform.localScale = new Vector3(0.01f, 0.01f, 1f);
        var button = Add<LevelButton>("LevelButton");
        // PrintScreen reads a level button's state from this Image's colour.
        button.gameObject.AddComponent<Image>().rectTransform.rect = new Rect(0, 0, 100, 100);
        button.levelText = Add<Text>("Number", button.transform);
        button.lockImg = Go("Lock", button.transform);
        button.completedColor = Green;
        button.currentColor = Yellow;
        button.lockedColor = new Color(0.5f, 0.5f, 0.5f);
        ui.levelButtonPrefab = Engine.Prefab(button.gameObject);
        Button("Back", null, ui.Back);
    }

    // The camera and the fader that every scene holds.
    static void Common()
    {
        // Emptying the lists on every build leaves only the loaded scene's panels and buttons.
        Panels.Clear();
        Buttons.Clear();
        Add<Camera>("Main Camera").transform.position = new Vector3(0, 0, -10);
        var fade = Add<FadeTransition>("Fader");
        fade.panel = Add<Image>("FadePanel", fade.transform);
        // Listing the fade panel lets its alpha be printed while a fade runs.
        Panels.Add(fade.panel.gameObject);
    }

    static GameObject TilePrefab()
    {
        var tile = Add<Tile>("Tile");
        tile.sprite = tile.gameObject.AddComponent<SpriteRenderer>();
        // This collider is what Physics2D.OverlapPoint in TouchRaycaster hits, so its radius
        // decides how near a tile the finger must be.
        tile.gameObject.AddComponent<CircleCollider2D>().radius = 1.12f;
        tile.letterText = Add<TextMesh>("Letter", tile.transform);
        tile.hintText = Add<TextMesh>("Hint", tile.transform);
        // The hint stays hidden until the tile's SetHint shows it.
        tile.hintText.gameObject.SetActive(false);
        // There are four entries, for 0 to 3 uses left, so SetUses accepts only values from 0 to
        // 3.
        tile.usesColors = new[] { Green, Yellow, new Color(1f, 0.6f, 0.2f), Red };
        return Engine.Prefab(tile.gameObject);
    }

    static XPVisualController XPBar(Transform parent)
    {
        var xp = Add<XPVisualController>("XPBar", parent);
        xp.titleText = Add<Text>("Rank", xp.transform);
        xp.rankNumText = Add<Text>("RankNumber", xp.transform);
        xp.xpText = Add<Text>("XP", xp.transform);
        xp.levelUpText = Add<Text>("LevelUp", xp.transform);
        xp.rankImg = Go("RankImage", xp.transform).transform;
        xp.bar = Add<ProgressBar>("Bar", xp.transform);
        xp.bar.foregroundImage = Add<Image>("Fill", xp.bar.transform);
        xp.levelUpSound = Add<AudioSource>("LevelUpSound", xp.transform);
        xp.tickSound = Add<AudioSource>("Tick", xp.transform);
        xp.levelUpBits = Go("LevelUpBits", xp.transform);
        xp.levelUpBits.SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            var bit = Add<ExcitingBitAnimation>("Bit" + i, xp.levelUpBits.transform);
            bit.gameObject.AddComponent<Image>();
            // The three bits fly to (-200, 300), (0, 300) and (200, 300).
            bit.target = new Vector3(-200 + 200 * i, 300);
            bit.duration = 1f;
            bit.type = Ease.OutQuad;
            bit.rotates = bit.fades = true;
        }
        return xp;
    }

    static GameObject Go(string name, Transform parent)
    {
        var g = new GameObject(name);
        // A null parent leaves the object at the root of the scene.
        g.transform.parent = parent;
        return g;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component, new() => Go(name, parent).AddComponent<T>();

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static GameObject Panel(string name, Transform parent)
    {
        GameObject g = Go(name, parent);
        Panels.Add(g);
        return g;
    }

    // A panel whose pop-up holds a text and an OK button.
    static GameObject Popup(string name, Transform parent, string text, Action ok, out GameObject popup)
    {
        GameObject group = Panel(name + "Panel", parent);
        popup = Go("Popup", group.transform);
        Label(name + "Text", popup.transform, text);
        Button("OK", popup.transform, ok);
        return group;
    }

    static Transform Button(string name, Transform parent, Action press)
    {
        // "click Hint" presses the object named "HintButton".
        GameObject g = Go(name + "Button", parent);
        g.AddComponent<Image>();
        Buttons.Add((name, g, press));
        // The transform is returned so that children, such as the hint label, can be hung under
        // the button.
        return g.transform;
    }
}
