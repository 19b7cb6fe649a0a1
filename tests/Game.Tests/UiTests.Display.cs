/*
 * Checks what the player sees on screen: the message label and its countdown, menu slides, layout
 * against the GUI camera, grids, the credits roll, store labels and text formatting. Each test
 * loads a level or the menus with the inherited helpers and drives them with taps, key presses,
 * direct manager calls or named controls. It then steps the engine host by frames or seconds and
 * asserts on labels, transforms, colours and events. Most asserts read state a set number of
 * frames or seconds after an input, so the order and length of the steps inside a test matter.
 */
using System.Collections.Generic;
using System.Linq;
using IAP;
using ParkingGame.Gameplay;
using UnityEngine;
using Xunit;

/// <summary>Messages, tweens, screen layout, the credits roll and labels, on the program's menus and level.</summary>
public partial class UiTests
{
    [Fact]
    public void ResumingFromThePauseMenuCountsDownThreeTwoOneInRealTimeAndARestartStopsIt()
    {
        Play("level01");
        // Holds the pedal until the manager reports the game as started, then lets go, so the
        // level is running before it is paused.
        Program.Pedal(60f, () => GameManager.Instance.IsGameStarted);
        Program.Lift();
        MessageManager messages = MessageManager.Instance;
        Label label = GameObject.Find("MessageLabel").GetComponent<Label>();
        var shown = new List<string>();
        var colors = new Dictionary<string, Color>();
        var events = new List<string>();
        // Real time of the resume tap, read by the finish handler to measure how long the
        // countdown took.
        float resumed = 0f;

        // Pausing drops the time scale to zero, so the countdown can only advance if it runs on
        // real time.
        Press(KeyCode.Menu);
        Assert.True(GameManager.Instance.IsPaused);
        Assert.Equal(0f, Time.timeScale);
        // Rounds the elapsed real time to tenths, e.g. 1.83 s gives 18.3, which rounds to 18 and
        // reads 1.8.
        messages.CountdownFinished += () => events.Add("finished after " + Mathf.Round((Time.realtimeSinceStartup - resumed) * 10f) / 10f);
        messages.CountdownCanceled += () => events.Add("canceled");
        // A tap at the screen centre while paused starts the resume countdown.
        Tap(0f, 0f);
        resumed = Time.realtimeSinceStartup;
        // Samples 120 frames, which is long enough for the whole countdown to run and finish.
        for (int i = 0; i < 120; i++)
        {
            // Records a text only while the label is visible and only when it differs from the
            // last one recorded, so a digit held over many frames counts once.
            if (label.GetComponent<Renderer>().enabled && shown.LastOrDefault() != label.Text) shown.Add(label.Text);
            // Keeps the last colour seen for each text, so the entry for "1" holds the colour of
            // the final digit.
            colors[label.Text] = label.SpriteFont.topColor;
            EngineHost.Frame();
        }
        Assert.Equal(new[] { "3", "2", "1" }, shown);
        Assert.Equal(Color.red, colors["1"]);
        Assert.Equal(new[] { "finished after 1.8" }, events);
        Assert.False(GameManager.Instance.IsPaused);

        // Pauses and resumes again to start a second countdown.
        Press(KeyCode.Menu);
        Tap(0f, 0f);
        EngineHost.RunSeconds(0.3f);
        // The restart comes 0.3 s into the second countdown, well before its 1.8 s finish, so it
        // is stopped mid-way. Distinct below folds repeated cancel reports into one.
        GameManager.Instance.LoadLevel();
        EngineHost.RunSeconds(2f);
        // Every stop reports a cancel, whether a countdown still ran or not.
        Assert.Equal(new[] { "finished after 1.8", "canceled" }, events.Distinct());
        Assert.False(messages.CountDownRunning);
        // Once the countdown is stopped, the label is hidden as well.
        Assert.False(label.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void WarningShowsYellowWithItsIconBesideTheText()
    {
        Play("level01");
        Label label = GameObject.Find("MessageLabel").GetComponent<Label>();
        GameObject icon = label.transform.Find("WarningIcon").gameObject;

        // By one second later the warning is up; by 5.5 s it is gone again.
        MessageDisplayManager.Instance.DisplayMessage("Turn around!", MessageStyle.Warning, 0.5f, 4f);
        EngineHost.RunSeconds(1f);
        Assert.Equal("Turn around!", label.Text);
        Assert.Equal(Color.yellow, label.SpriteFont.topColor);
        Assert.True(icon.activeSelf);
        // Left of the 12-character text (16 px a character) by half the blank icon's width: -(96 + 0.5).
        Assert.Equal(-96.5f, icon.transform.localPosition.x, 3);
        // The label stays at its normal scale while a warning shows.
        Assert.Equal(Vector3.one, label.transform.localScale);

        EngineHost.RunSeconds(4.5f);
        // After 5.5 s in all, both the text and its icon are hidden.
        Assert.False(label.GetComponent<Renderer>().enabled);
        Assert.False(icon.activeSelf);
    }

    [Fact]
    public void MenusSlideWithAnEaseInRealTimeAlsoWhileTheGameIsPaused()
    {
        StartGame();
        MenuWindow settings = MenuManager.Instance.GetMenu("Settings");
        int finished = 0;
        // Counts completed slides, to show that one open raises the event exactly once.
        settings.gameObjectAnimation.AnimationFinished += a => finished++;

        // The menu key opens the settings menu, which slides in from the right.
        Press(KeyCode.Menu);
        EngineHost.RunSeconds(0.25f);
        // EaseOutExpo: 0.27 s (the key's two frames and a quarter second) into the half second, 2.5% of the way is left.
        Assert.Equal(31.7f, settings.transform.localPosition.x, 1);
        EngineHost.RunSeconds(0.5f);
        // After 0.75 s in all, the menu has come to rest at the centre and its animation has
        // stopped.
        Assert.Equal(0f, settings.transform.localPosition.x);
        Assert.Equal(1, finished);
        Assert.False(settings.gameObjectAnimation.IsPlaying);

        // With game time frozen, the closing slide still reaches 1280 (off screen to the right) in
        // 0.75 s, which shows that menu tweens use real time.
        Time.timeScale = 0f;
        Press(KeyCode.Escape);
        EngineHost.RunSeconds(0.75f);
        Assert.Equal(1280f, settings.transform.localPosition.x);
        Assert.Equal(MenuWindow.MenuState.Closed, settings.CurrentMenuState);
    }

    [Fact]
    public void LayoutFitsTheScreenOfTheGuiCamera()
    {
        StartGame();

        CorneredElement corner = GameObject.Find("CloseSettings").GetComponent<CorneredElement>();
        Assert.True(corner.WasPlaced);
        // 60 units in from the left edge (-640) and 60 down from the top edge (360) of the 1280 by
        // 720 GUI screen.
        Assert.Equal(new Vector3(-580f, 300f, 0f), corner.transform.localPosition);
        Vector3 stretched = GameObject.Find("ScreenArea").GetComponent<BoxCollider>().size;
        // The screen-area collider is stretched to the full GUI screen.
        Assert.Equal(new Vector2(1280f, 720f), new Vector2(stretched.x, stretched.y));
        exSpriteBorder border = GameObject.Find("Frame").GetComponent<exSpriteBorder>();
        // The frame border is sized to ten times the screen in each direction, rounded to whole
        // units.
        Assert.Equal(new[] { 12800f, 7200f }, new[] { Mathf.Round(border.width), Mathf.Round(border.height) });
        // Wider than 3.55 half-heights (1280 / 360): the 640 wide background is scaled to the full width.
        Assert.Equal(2f, GameObject.Find("Picture").transform.localScale.x, 3);
    }

    [Fact]
    public void GridsPlaceChildrenByNameOrTheGameModesInTheRemoteOrder()
    {
        // The remote order puts game mode 5 first and shifts modes 1 to 4 one slot along.
        PluginManager.SetRemoteParameter(RemoteParamName.GAME_MODE_BUTTONS_ORDER.ToString(), "5;1;2;3;4");
        StartGame();
        EngineHost.RunFrames(5);

        // Packs are placed by their names at 400 units apart, so packs 1, 3 and 5 fall at -400, 0
        // and 400.
        Assert.Equal(new[] { -400f, 0f, 400f }, new[] { "Pack1", "Pack3", "Pack5" }.Select(n => Mathf.Round(GameObject.Find(n).transform.localPosition.x)));
        // With five slots 200 apart from -400, the remote order "5;1;2;3;4" puts mode 5 at -400,
        // mode 1 at -200 and mode 4 in the last slot at 400.
        Assert.Equal(new[] { -400f, -200f, 400f }, new[] { "Mode5FreeDrive", "Mode1Normal", "Mode4Baby" }.Select(n => Mathf.Round(GameObject.Find(n).transform.localPosition.x)));
    }

    [Fact]
    public void CreditsRollWhileTheirMenuIsOpen()
    {
        StartGame();
        Credits credits = Object.FindObjectOfType<Credits>();
        Transform lines = credits.parent;
        EngineHost.RunSeconds(0.5f);
        // Before the credits menu is opened, the lines rest at -76.8 and do not move.
        Assert.Equal(-76.8f, lines.localPosition.y, 2);

        Press(KeyCode.Menu);
        EngineHost.RunSeconds(1f);
        // Opens the credits popup from the settings menu, which was opened a second before.
        Program.Tap("CreditsButton");
        // The popup slides in for half a second, then the lines roll up 100 a second.
        EngineHost.RunSeconds(1.5f);
        Assert.Equal(20f, lines.localPosition.y, 0);
        // The lowest line (at -40) leaves the top (76.8) when the roll reaches about 101.
        EngineHost.RunSeconds(2f);
        // Once the last line has left, the roll stops: half a second later the position is
        // unchanged.
        float stoppedAt = lines.localPosition.y;
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(stoppedAt, lines.localPosition.y);
        Assert.InRange(stoppedAt, 100.8f, 102.6f);
        // The sprite font named Person is fully transparent once the roll has stopped.
        Assert.Equal(0f, GameObject.Find("Person").GetComponent<exSpriteFont>().topColor.a);

        Press(KeyCode.Escape);
        EngineHost.RunSeconds(1f);
        Assert.Equal("Settings", MenuManager.Instance.CurrentMenu.name);
        // Going back to Settings puts the lines back at their start.
        Assert.Equal(-76.8f, lines.localPosition.y, 2);
    }

    [Fact]
    public void LabelsShowStoreCountsAndPrices()
    {
        StoreManager store = StoreManager.Instance;
        Play("level01");
        DisplayIAPCurrencyCost price = GameObject.Find("EndScreenCurrencyMenus/EndScreenCurrencyEnoughMenu/Price").GetComponent<DisplayIAPCurrencyCost>();
        // Setting the item id updates the price label at once, with no frame needed.
        price.ItemID = IAPItemID.iap_vehicle_3;
        Assert.Equal("15000", price.label.Text);
        Label count = GameObject.Find("ContinueCount").GetComponent<Label>();

        // The count label animates its change: one frame after five items are added it does not
        // yet read 5.
        store.AddGameItems(GameItemID.continue_level, 5);
        EngineHost.Frame();
        Assert.NotEqual("5", count.Text);
        EngineHost.RunSeconds(1f);
        // After a second it shows the new count, back at normal scale.
        Assert.Equal("5", count.Text);
        Assert.Equal(Vector3.one, count.transform.localScale);

        // With animation off, using an item updates the text within the same call.
        count.GetComponent<DisplayItemCount>().animate = false;
        store.UseGameItem(GameItemID.continue_level);
        Assert.Equal("4", count.Text);
    }

    [Fact]
    public void TextUtilsFormatTimesAndCounts()
    {
        // 75.5 s is 1 minute, 15 seconds and 50 hundredths.
        Assert.Equal("1:15.50", TextUtils.TimeFormater(75.5f));
        Assert.Equal("0:00.00", TextUtils.TimeFormater(0f));
        // Hours are dropped: 3605.5 s is one hour plus 5.5 s, and only the 5.5 s shows.
        Assert.Equal("0:05.50", TextUtils.TimeFormater(3605.5f));
        // Rounds to the nearest whole number and groups digits as "N0" does in the current
        // culture, so 12345.6 gives 12346 with separators.
        Assert.Equal(12346.ToString("N0"), TextUtils.IntFormater(12345.6f));
        Assert.Equal("HINT", TextUtils.ApplyDisplayMode("Hint", TextDisplayMode.Uppercase));
    }
}
