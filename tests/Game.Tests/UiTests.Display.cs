using System.Collections.Generic;
using System.Linq;
using IAP;
using UnityEngine;
using Xunit;
using TimeMode = AnimationContainers.TimeMode;
using WrapMode = GameObjectAnimation.AnimationWrapMode;

/// <summary>Messages, tweens, screen layout, the credits roll and labels.</summary>
public partial class UiTests
{
    [Fact]
    public void CountdownShowsThreeTwoOneInRealTimeAndCanBeStopped()
    {
        MessageManager messages = Scenes.StartGuiScene(Scenes.Messages);
        Label label = GameObject.Find("MessageLabel0").GetComponent<Label>();
        var shown = new List<string>();
        var colors = new Dictionary<string, Color>();
        var events = new List<string>();
        messages.CountdownFinished += () => events.Add("finished at " + Mathf.Round(Time.realtimeSinceStartup * 10f) / 10f);
        messages.CountdownCanceled += () => events.Add("canceled");
        Time.timeScale = 0f;

        messages.PlayCountDown();
        for (int i = 0; i < 120; i++)
        {
            if (label.GetComponent<Renderer>().enabled && shown.LastOrDefault() != label.Text) shown.Add(label.Text);
            colors[label.Text] = label.SpriteFont.topColor;
            EngineHost.Frame();
        }
        Assert.Equal(new[] { "3", "2", "1" }, shown);
        Assert.Equal(Color.red, colors["1"]);
        Assert.Equal(new[] { "finished at 1.8" }, events);

        messages.PlayCountDown();
        EngineHost.RunSeconds(0.3f);
        messages.StopCountDown();
        EngineHost.RunSeconds(2f);
        Assert.Equal(new[] { "finished at 1.8", "canceled" }, events);
        Assert.False(messages.CountDownRunning);
        Assert.False(label.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void WarningShowsYellowWithItsIconBesideTheText()
    {
        Scenes.StartGuiScene(Scenes.Messages);
        Label label = GameObject.Find("MessageLabel0").GetComponent<Label>();
        GameObject icon = label.transform.Find("WarningIcon").gameObject;

        MessageDisplayManager.Instance.DisplayMessage("Turn around!", MessageStyle.Warning, 0.5f, 4f);
        EngineHost.RunSeconds(1f);
        Assert.Equal("Turn around!", label.Text);
        Assert.Equal(Color.yellow, label.SpriteFont.topColor);
        Assert.True(icon.activeSelf);
        // Left of the 12-character text (16 px a character): -(96 + 16).
        Assert.Equal(-112f, icon.transform.localPosition.x, 3);
        Assert.Equal(Vector3.one, label.transform.localScale);

        EngineHost.RunSeconds(4.5f);
        Assert.False(label.GetComponent<Renderer>().enabled);
        Assert.False(icon.activeSelf);
    }

    [Fact]
    public void TweensEaseInGameTimeAndWrap()
    {
        GameObjectAnimation slide = Scenes.StartGuiScene(() => Scenes.Slide(TimeMode.GameTime, WrapMode.None));
        int finished = 0;
        slide.AnimationFinished += a => finished++;

        slide.Play();
        EngineHost.RunSeconds(0.25f);
        Assert.Equal(9.69f, slide.transform.localPosition.x, 2);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(10f, slide.transform.localPosition.x);
        Assert.Equal(1, finished);
        Assert.False(slide.IsPlaying);

        // Ping-pong comes back and keeps playing; real time runs while the game is paused.
        GameObjectAnimation pingPong = null;
        GameObjectAnimation realTime = Scenes.StartGuiScene(() =>
        {
            pingPong = Scenes.Slide(TimeMode.GameTime, WrapMode.PingPong);
            return Scenes.Slide(TimeMode.RealTime, WrapMode.None);
        });
        pingPong.Play();
        EngineHost.RunSeconds(0.6f);
        Assert.True(pingPong.transform.localPosition.x > 9.9f);
        Time.timeScale = 0f;
        realTime.Play();
        EngineHost.RunSeconds(0.6f);
        Assert.Equal(10f, realTime.transform.localPosition.x);
        Time.timeScale = 1f;
        float lowest = 10f;
        for (int i = 0; i < 40; i++, EngineHost.Frame()) lowest = Mathf.Min(lowest, pingPong.transform.localPosition.x);
        Assert.Equal(0f, lowest);
        Assert.True(pingPong.IsPlaying);
    }

    [Fact]
    public void LayoutFitsTheScreenOfTheGuiCamera()
    {
        CorneredElement corner = Scenes.StartGuiScene(Scenes.ScreenLayout);

        Assert.True(corner.WasPlaced);
        Assert.Equal(new Vector3(-580f, 300f, 0f), corner.transform.position);
        Vector3 stretched = GameObject.Find("Stretched").GetComponent<BoxCollider>().size;
        Assert.Equal(new Vector2(1260f, 700f), new Vector2(stretched.x, stretched.y));
        exSpriteBorder border = Object.FindObjectOfType<exSpriteBorder>();
        Assert.Equal(new[] { 12600f, 7000f }, new[] { Mathf.Round(border.width), Mathf.Round(border.height) });
        // Wider than 3.55 half-heights (1280 / 360): the 640 wide background is scaled to the full width.
        Assert.Equal(2f, GameObject.Find("Background").transform.localScale.x, 3);
    }

    [Fact]
    public void GridsPlaceChildrenByNameOrInTheRemoteOrder()
    {
        Scenes.StartGuiScene(Scenes.ChildrenGrid);
        Assert.Equal(new[] { -100f, 0f, 100f }, new[] { "A", "B", "C" }.Select(n => Mathf.Round(GameObject.Find(n).transform.position.x)));

        PluginManager.SetRemoteParameter(RemoteParamName.GAME_MODE_BUTTONS_ORDER.ToString(), "3;1;2");
        Scenes.StartGuiScene(Scenes.ModeButtonsGrid);
        EngineHost.RunFrames(5);
        Assert.Equal(new[] { -100f, 0f, 100f }, new[] { "Mode3", "Mode1", "Mode2" }.Select(n => Mathf.Round(GameObject.Find(n).transform.position.x)));
    }

    [Fact]
    public void CreditsRollWhileTheirMenuIsOpen()
    {
        Credits credits = Scenes.StartGuiScene(Scenes.CreditsRoll);
        Transform lines = credits.parent;
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(-76.8f, lines.localPosition.y, 2);

        MenuManager.Instance.OpenMenu("Credits", false);
        EngineHost.RunSeconds(1f);
        Assert.Equal(23.2f, lines.localPosition.y, 0);
        // The lowest line (at -80) leaves the top (76.8) when the roll reaches about 141.
        EngineHost.RunSeconds(2f);
        float stoppedAt = lines.localPosition.y;
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(stoppedAt, lines.localPosition.y);
        Assert.InRange(stoppedAt, 140.8f, 142.6f);
        Assert.Equal(0f, GameObject.Find("Line2").GetComponent<exSpriteFont>().topColor.a);

        MenuManager.Instance.CloseMenu(MenuManager.Instance.GetMenu("Credits"), false);
        Assert.Equal(-76.8f, lines.localPosition.y, 2);
    }

    [Fact]
    public void LabelsShowStoreCountsAndPrices()
    {
        StoreManager store = StoreManager.Instance;
        DisplayGameItemCount items = Scenes.StartGuiScene(Scenes.StoreLabels);
        Label count = items.itemCountDisplay.label;
        DisplayIAPCurrencyCost price = Object.FindObjectOfType<DisplayIAPCurrencyCost>();
        Assert.Equal("10000", price.label.Text);
        price.ItemID = IAPItemID.iap_vehicle_3;
        Assert.Equal("15000", price.label.Text);

        store.AddGameItems(GameItemID.continue_level, 5);
        EngineHost.Frame();
        Assert.NotEqual("5", count.Text);
        EngineHost.RunSeconds(1f);
        Assert.Equal("5", count.Text);
        Assert.Equal(Vector3.one, count.transform.localScale);

        items.itemCountDisplay.animate = false;
        store.UseGameItem(GameItemID.continue_level);
        Assert.Equal("4", count.Text);
    }

    [Fact]
    public void TextUtilsFormatTimesAndCounts()
    {
        Assert.Equal("1:15.50", TextUtils.TimeFormater(75.5f));
        Assert.Equal("0:00.00", TextUtils.TimeFormater(0f));
        Assert.Equal("0:05.50", TextUtils.TimeFormater(3605.5f));
        Assert.Equal(12346.ToString("N0"), TextUtils.IntFormater(12345.6f));
        Assert.Equal("HINT", TextUtils.ApplyDisplayMode("Hint", TextDisplayMode.Uppercase));
    }
}
