// One short test for each thing a player does, through the example's scenes as a player plays them.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tests run one at a time, as the assembly attribute in Game disables parallel runs; they
/// share the engine's static state, the servers and the printed log.
/// </summary>
public class JobTests : Game
{
    [Fact]
    public void RegisterPanelOpensClosesAndCreatesTheAccount()
    {
        // Start with no user loads Main with the login panel up, as the next test also checks.
        Start();
        Click("CreateAccountButton");
        // Cancel takes the register panel away, so Find returns null: GameObject.Find sees only
        // active objects that are not destroyed.
        Click("CancelButton");
        Assert.Null(Find("RegisterPanel"));
        Register("paul");
        Assert.Null(Find("RegisterPanel"));
        Assert.NotNull(Find("LoginPanel"));
        // Register typed the password "secret" and the address made from the name, and the web
        // server stored both under that name.
        Assert.True(Account("paul", a => a.Password == "secret" && a.Email == "paul@mail.example"));
        // A taken name is refused: the panel stays up with the server's answer.
        Click("CreateAccountButton");
        Click("CreateButton");
        // The answer arrives on another thread, so frames are run until the game prints it.
        Run(() => Logged("The username is empty or taken"));
        Assert.NotNull(Find("RegisterPanel"));
    }

    [Fact]
    public void LoginRefusesAWrongPasswordThenOpensTheLobby()
    {
        Start();
        Register("quinn");
        Type("UsernameInput", "quinn");
        Type("PasswordInput", "wrong");
        Click("LoginButton");
        Run(() => Logged("Wrong username or password"));
        // A refused login leaves the username unset.
        Assert.Null(DBManager.username);
        Assert.NotNull(Find("LoginPanel"));
        Type("PasswordInput", "secret");
        Click("LoginButton");
        Run(() => Logged("Name:quinn|"));
        Assert.Null(Find("LoginPanel"));
        Assert.Equal("quinn", Text("PlayerNameText"));
        // After the login the models page is read, and for a fresh account character zero reads
        // "0".
        Assert.Equal("0", BuyModels.CharacterZeroBought);
        // The models page failing after the login: the failure is printed and the lobby stays.
        Start();
        Type("UsernameInput", "quinn");
        Type("PasswordInput", "secret");
        Click("LoginButton");
        // The login request is made on the click, before the backend address changes, so it
        // succeeds. The later requests, the models page among them, reach missing pages, and their
        // 400 Bad Request status is printed.
        RunWithPagesMissing("400 Bad Request");
        // The failed page leaves the value read at the earlier login.
        Assert.Equal("0", BuyModels.CharacterZeroBought);
        Assert.Null(Find("LoginPanel"));
    }

    [Fact]
    public void MainShowsLoginOrTheLobbyWithTheStats()
    {
        Start();
        Assert.NotNull(Find("LoginPanel"));
        Assert.Null(Find("Lobby"));
        // A user passed to Start is set before Main loads, so the lobby opens as if logged in.
        Start(user: "olga");
        // Start clears the preferences before loading, so the stats are set afterwards. ReloadGame
        // with one Tick(0) then makes the lobby show them.
        PlayerPrefs.SetInt("playerLevel", 3);
        PlayerPrefs.SetInt("totalCoins", 7);
        PlayerPrefs.SetInt("gems", 2);
        PlayerPrefs.SetInt("rank", 1);
        DDOL.instance.ReloadGame();
        Engine.Tick(0);
        // Text is used as a selector here, reading each named object's label in order.
        Assert.Equal(new[] { "olga", "3", "7", "2", "1" }, new[] { "PlayerNameText", "PlayerLevelText", "CoinsText", "GemsText", "RankText" }.Select(Text));
    }

    [Fact]
    public void MainConnectsJoinsTheLobbyAndStartsChatAsTheUser()
    {
        Start(user: "nina");
        // Connecting takes several frames, so Run waits for the lobby join to be printed.
        Run(() => Logged("Joined lobby."));
        Assert.Equal("Joined lobby..", Text("StatusText"));
        Assert.Equal("nina", PhotonNetwork.playerName);
        Assert.Equal("nina", Text("UserIdText"));
    }

    [Fact]
    public void CharacterShopBrowsesBuysSelectsAndCloses()
    {
        Start();
        LogIn("rita");
        // The coins are set locally and sent by UpdatePlayerStats. Waiting on the server's account
        // keeps the shop from reading the old count.
        PlayerPrefs.SetInt("totalCoins", 70);
        GameManager.UpdatePlayerStats();
        Run(() => Account("rita", a => a.Coins == 70));
        Click("CharactersButton");
        // The shop shows the server's count, so it reads 70 only once its request is answered.
        Run(() => Text("ShopCoins") == "70");
        Assert.Null(Find("Lobby"));
        // For a new account this shows level 1 and no gems, and character zero costs 1 and is not
        // owned yet.
        Assert.Equal(new[] { "rita", "1", "0", "1", "Buy Character" }, new[] { "ShopPlayerName", "ShopLevel", "ShopGems", "CostText", "BuySelectText" }.Select(Text));
        Click("RightButton");
        Click("BuySelectButton");
        // Character one costs 60000, more than the 70 coins, so the refusal is printed during the
        // click itself.
        Assert.True(Logged("CharacterOne Costs 60000 you only have 70"));
        Click("LeftButton");
        Click("LeftButton");
        // From character one, two Lefts go past zero to the one costing 500000. One Right from
        // there wraps back to character zero.
        Assert.Equal("500000", Text("CostText"));
        Click("RightButton");
        Click("BuySelectButton");
        Assert.Equal("Select Character", Text("BuySelectText"));
        // Buying character zero for 1 takes the server's coins from 70 to 69.
        Run(() => Account("rita", a => a.Coins == 69 && a.Owned[0]));
        Assert.False(Logged("worked"));
        // The first click bought the character, so the button now selects it, and selecting prints
        // "worked".
        Click("BuySelectButton");
        Assert.True(Logged("worked"));
        Click("CloseButton");
        Assert.Null(Find("CharacterSelectPanel"));
        Assert.NotNull(Find("Lobby"));
        // Character two, bought with nearly all the coins, can then be selected.
        lock (web.Accounts)
            web.Accounts["rita"].Coins = 200069;
        Start(user: "rita");
        Click("CharactersButton");
        Run(() => Text("ShopCoins") == "200069");
        Click("RightButton");
        Click("RightButton");
        Click("BuySelectButton");
        // The first click buys and the second selects, which prints "worked".
        Click("BuySelectButton");
        Assert.True(Logged("worked"));
        // An answer without the stats (the account is gone): it is printed and nothing throws.
        Start(user: "rita");
        lock (web.Accounts)
            web.Accounts.Remove("rita");
        Click("CharactersButton");
        Run(() => Logged("No such user"));
        // Exceptions caught by the frame loop, coroutines or clicks are printed with Debug.Log,
        // whose text carries the type name. No "Exception" in the log means none was thrown.
        Assert.False(Logged("Exception"));
    }

    [Fact]
    public void MatchmakingMakesARoomWaitsForTwoLoadsGameSceneAndSpawnsBoth()
    {
        using Opponent bob = Match("lily");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        // Field 2 of the "inst" line this client sent is a view number, and it must be the one
        // this client owns.
        Assert.Equal(MyView().viewID.ToString(), bob.Read("inst")[2]);
    }

    // The damage table, round by round: my attack type and body part, his, then my health and his.
    [Fact]
    public void DuelIsPlayedByTheRulesOnBothSidesAndWonForFiftyCoins()
    {
        using Opponent bob = Match("frank");
        GameManager game = GameManager.instance;
        Assert.Equal("bob", Text("RemotePlayerText"));
        // Bob's UpdateCoinUI with 30, sent during Match before this client's scene loaded, still
        // reaches the coin label.
        Run(() => Text("OpponentCoins") == "30");
        // Field 4 is the call's first argument. This client answers with its own count, 0 for a
        // new account, marked with i like the test's own integer arguments.
        Assert.Equal("i0", bob.Read("rpc\tGameScene\t" + MyView().viewID + "\tUpdateCoinUI")[4]);
        Click("ReadyButton");
        // Both players must be ready: this client by the button, and bob by SwitchReady on his
        // view.
        bob.Send("rpc", "GameScene", bob.View, "SwitchReady");
        int[,] rounds =
        {
            { 1, 1, 2, 1, 9, 15 },  // attack blocked on the same part: twice the damage to me
            { 2, 2, 1, 2, 9, 11 },  // I block his attack
            { 3, 1, 1, 1, 7, 10 },  // I steal 1 from the head he attacks
            { 3, 2, 1, 1, 6, 8 },   // I steal 2 from the chest, he attacks my head
            { 1, 1, 1, 3, 5, 5 },   // attacks on different parts
            { 1, 1, 1, 3, 4, 2 },
            { 1, 1, 1, 3, 3, 0 },
        };
        // Index 0 is blank so that the table's codes 1 to 3 pick the names directly; each name is
        // a button's object name.
        string[] types = { "", "Attack", "Block", "LifeSteal" }, parts = { "", "Head", "Chest", "Legs" };
        for (int r = 0; r < rounds.GetLength(0); r++)
        {
            Run(() => game.attackButton.IsActive());
            Click(types[rounds[r, 0]]);
            Click(parts[rounds[r, 1]]);
            // The test waits for the attack button to become interactable after the type and part
            // are chosen.
            Run(() => game.attackButton.interactable);
            Click("AttackButton");
            // Bob's choice reaches this client as DamagePlayer on this client's own view, with his
            // type and part.
            bob.Send("rpc", "GameScene", MyView().viewID, "DamagePlayer", "i" + rounds[r, 2], "i" + rounds[r, 3]);
            // Rounds count from 1, so after row r the next is round r + 2. The last row ends in
            // the win panel instead.
            Run(() => Text("Info") == "Prepare for round " + (r + 2) || Find("WinPanel") != null);
            // Slider values are floats, so they are cast to compare with the table.
            Assert.Equal((rounds[r, 4], rounds[r, 5]), ((int)game.healthBars[0].value, (int)game.healthBars[1].value));
            // This client sends its new health to bob after each round.
            Assert.Equal("i" + rounds[r, 4], bob.Read("rpc\tGameScene\t" + MyView().viewID + "\tUpdateHealth")[4]);
        }
        Assert.NotNull(Find("WinPanel"));
        bob.Read("rpc\tGameScene\t" + bob.View + "\tGameLose");
        // The win is worth 50 coins on an account that had 0.
        Run(() => Account("frank", a => a.Coins == 50));
    }

    [Fact]
    public void RoundThatRunsOutOfTimeGoesOnToTheNext()
    {
        using Opponent bob = Match("gina");
        Click("ReadyButton");
        bob.Send("rpc", "GameScene", bob.View, "SwitchReady");
        Run(() => GameManager.instance.attackButton.IsActive());
        // With one-second frames the round timer runs out well within Run's 15-second limit. No
        // attack was made, so health stays at 15.
        Run(() => Text("Info") == "Prepare for round 2", 1);
        Assert.Equal(15, GameManager.instance.healthBars[0].value);
    }

    [Fact]
    public void OpponentWhoLeavesLeavesTheWinInGameAndResetsTheRoomInTheLobby()
    {
        // Closing bob's socket right after the match makes him leave.
        Match("hank").Dispose();
        Run(() => Find("WinPanel") != null);
        Assert.False(PhotonNetwork.connected);

        Start(user: "hank");
        Run(() => Logged("Joined lobby."));
        Click("CreateRoomButton");
        Run(() => Text("StatusText") == "Waiting for players..");
        // Ivy joins and then leaves at once, so the room goes back to this client alone.
        using (Opponent ivy = new Opponent("ivy"))
        {
            ivy.Send("join", "123");
            ivy.Read("joined");
        }
        // The room count is read under the server's lock and polled for up to 10 seconds without
        // running frames. One Tick(0) then lets this client handle the leave.
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { lock (photon.Rooms) return photon.Rooms["123"].Players.Count == 1; }, 10000));
        Engine.Tick(0);
        Assert.Null(Find("ConnectionText"));
        Assert.False(PlayerNetwork.Instance.isReady);
        Assert.False(PhotonNetwork.connected);
        // The engine's == operator also treats a destroyed manager as null, which Assert.Null
        // would not.
        Assert.True(GameManager.instance == null);
    }

    [Fact]
    public void PlayAgainGoesBackToTheLobbyStillLoggedInAndPlaysAgain()
    {
        Match("jane").Dispose();
        Run(() => Find("WinPanel") != null);
        // The log is cleared so that the wait below sees the lobby join after the retry, not the
        // one from Match.
        log.GetStringBuilder().Clear();
        Click("RetryButton1");
        Run(() => Logged("Joined lobby."));
        Assert.Equal("50", Text("CoinsText"));
        // Going back to Main does not duplicate the kept objects.
        Assert.Single(Object.FindObjectsOfType<DDOL>());
        Assert.Single(Object.FindObjectsOfType<PhotonManager>());
        using Opponent kim = new Opponent("kim");
        // Kim only creates a room and sends no player, so this client's GameScene must end with
        // just its own.
        kim.Send("create", "again", 2, true, true);
        Run(() => GameManager.instance != null && GameManager.instance.playerCtrl.Count > 0);
        // One more frame gives a second player time to appear if one were coming.
        Engine.Tick(0);
        Assert.Single(GameManager.instance.playerCtrl);
    }

    [Fact]
    public void DataLoaderPrintsTheSecondItemsNameTypeAndCost()
    {
        Start();
        // Main's data loader prints the second item's name, type and cost, each on its own line.
        Run(() => Logged("CharacterOne\nCharacter\n60000\n"));
        // Start runs inside the wrapper, so the loader's request goes to a missing page.
        RunWithPagesMissing("No such user", () => Start());
        Assert.False(Logged("Exception"));
    }

    [Fact]
    public void RoomStateButtonTogglesVisibleAndInvisible()
    {
        Start(user: "sam");
        Click("RoomStateButton");
        Assert.Equal("Invisible", Text("RoomStateText"));
        Click("RoomStateButton");
        Assert.Equal("Visible", Text("RoomStateText"));
    }

    [Fact]
    public void PrivateMessageButtonPrintsOnlineOrOtherMessage()
    {
        Start(user: "tom");
        Click("PrivateMessageButton");
        Assert.True(Logged("Online message"));
        // Changing the status label switches which message the button prints.
        Find("OnlineStatus").GetComponent<Text>().text = "Away";
        Click("PrivateMessageButton");
        Assert.True(Logged("Other message"));
    }

    [Fact]
    public void LogOutShowsLoginAgain()
    {
        Start(user: "uma");
        DBManager.LogOut();
        DDOL.instance.ReloadGame();
        Run(() => Find("LoginPanel") != null);
        Assert.Null(Find("Lobby"));
    }

    [Fact]
    public void TestObjectClearsSavedPreferences()
    {
        Start();
        PlayerPrefs.SetInt("totalCoins", 5);
        // AddComponent wakes the new behaviour and the next Tick starts it. After that, the saved
        // coins read 0, the default for a missing key.
        new GameObject("Test").AddComponent<Test>();
        Engine.Tick(0);
        Assert.Equal(0, PlayerPrefs.GetInt("totalCoins"));
    }
}
