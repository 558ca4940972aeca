// The rules and branches that the jobs rest on, related cases grouped.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests : Game
{
    [Fact]
    public void MatchmakingCreatesATwoPlayerRoomWhenNoRoomHasAnOddCount()
    {
        Start(user: "mia");
        using Opponent a = new Opponent("a"), b = new Opponent("b");
        a.Send("create", "full", 2, true, true);
        a.Read("joined");
        b.Send("join", "full");
        b.Read("joined");
        Run(() => Text("StatusText") == "Waiting for players..");
        Assert.True(Logged("CreatedRandomRoom"));
        lock (photon.Rooms)
            Assert.Equal(2, photon.Rooms.Count);
    }

    [Fact]
    public void LosingTakesFiveCoinsButNotBelowZeroAndADrawKeepsThem()
    {
        Start("GameScene", "vera");
        // Starting from 3 coins, a loss of five is floored at zero, so the balance reads 0 rather
        // than -2.
        PlayerPrefs.SetInt("totalCoins", 3);
        GameManager.instance.ShowGameOverUI();
        Assert.Equal(0, PlayerPrefs.GetInt("totalCoins"));
        Assert.NotNull(Find("LosePanel"));
        // A second loss with zero coins takes nothing and only logs the message.
        GameManager.instance.ShowGameOverUI();
        Assert.True(Logged("The player does not have any Coins"));
        PlayerPrefs.SetInt("totalCoins", 20);
        GameManager.instance.ShowGameDrawUI();
        Assert.Equal(20, PlayerPrefs.GetInt("totalCoins"));
        Assert.NotNull(Find("DrawPanel"));
    }

    [Fact]
    public void AttackChoiceShowsItsValuesTogglesOffAndEnablesAttackOnlyWithABodyPart()
    {
        Start("GameScene");
        Button attack = GameManager.instance.attackButton;
        attack.gameObject.SetActive(true);
        Click("Attack");
        // Attack labels head, chest and legs with -3, -2 and -1.
        Assert.Equal(new[] { "-3", "-2", "-1" }, new[] { Text("HeadValueText"), Text("ChestValueText"), Text("LegsValueText") });
        // Block hides the value labels but keeps the body-part buttons.
        Click("Block");
        Assert.Null(Find("HeadValue"));
        Assert.NotNull(Find("Head"));
        Click("LifeSteal");
        Assert.Equal(new[] { "+1", "+2", "+3" }, new[] { Text("HeadValueText"), Text("ChestValueText"), Text("LegsValueText") });
        // Tick(0) runs one frame without advancing time; no body part is chosen yet, so attack
        // stays disabled.
        Engine.Tick(0);
        Assert.False(attack.interactable);
        Click("Chest");
        Engine.Tick(0);
        Assert.True(attack.interactable);
        // Clicking the selected LifeSteal again deselects it: the type returns to 0, the body
        // parts hide and attack is disabled even though Chest was chosen.
        Click("LifeSteal");
        Engine.Tick(0);
        Assert.Equal(0, AttackUI.instance.currentAttackType);
        Assert.Null(Find("BodyParts"));
        Assert.False(attack.interactable);
    }
}
