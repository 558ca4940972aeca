// The engine's part that the scene files and the player prefab would hold: scenes "Main" (build index 0) and
// "GameScene" built from the game's classes, with the fields that the inspector would set, buttons wired to the
// handlers that the scenes would call, and blank placeholders for the art. The tests build the same scenes.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Program calls this before loading Main. It pairs each scene name with its builder and sets
    /// the prefab pool, without which PhotonNetwork.Make throws a NullReferenceException on the
    /// first local or remote instantiation.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("Main", BuildMain);
        Engine.AddScene("GameScene", BuildGameScene);
        PhotonNetwork.PrefabPool = new PrefabPool();
    }

    /// <summary>
    /// A null parent leaves the object at the root. The active argument sets the object's own flag,
    /// so panels made with false stay hidden until a script activates them, as
    /// NamePickGui.StartChat does for Chat.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent?.transform);
        made.SetActive(active);
        return made;
    }

    /// <summary>
    /// Returns the Text component, which is what most game fields hold. For GameObject fields such
    /// as connectionTXT and roundStarted, callers take .gameObject.
    /// </summary>
    static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        Text label = Make(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// A listener is added only when onClick is given, so AttackButton and the three retry buttons
    /// get none here.
    /// </summary>
    static Button Press(string name, GameObject parent, Action onClick = null, bool active = true)
    {
        Button button = Make(name, parent, active).AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    static void BuildMain()
    {
        GameObject canvas = Make("Canvas");
        // LoginPanel, RegisterPanel, Lobby, CharacterSelectPanel and Chat all start inactive.
        // CurrentRoom is active itself but lies under the inactive Lobby.
        GameObject loginPanel = Make("LoginPanel", canvas, false), registerPanel = Make("RegisterPanel", canvas, false);
        GameObject lobby = Make("Lobby", canvas, false), currentRoom = Make("CurrentRoom", lobby);
        GameObject shop = Make("CharacterSelectPanel", canvas, false), chat = Make("Chat", canvas, false);

        GameObject manager = Make("LobbyManager");
        manager.AddComponent<PlayerNetwork>().connectionTXT = Label("ConnectionText", currentRoom, "Connected").gameObject;
        NamePickGui namePickGui = manager.AddComponent<NamePickGui>();
        // This ChatGui and its UserIdText label are what NamePickGui.StartChat fills and shows.
        // DDOL is given the same ChatGui further down.
        namePickGui.chatGui = chat.AddComponent<ChatGui>();
        namePickGui.chatGui.UserIdText = Label("UserIdText", chat);

        LobbyNetwork lobbyNetwork = manager.AddComponent<LobbyNetwork>();
        lobbyNetwork.LobbyCanvas = lobby;
        lobbyNetwork.LoginCanvas = loginPanel;
        lobbyNetwork.CurrentRoom = currentRoom;
        lobbyNetwork.namePickGui = namePickGui;
        lobbyNetwork.playerName = Label("PlayerNameText", lobby);
        lobbyNetwork.playerLevel = Label("PlayerLevelText", lobby);
        lobbyNetwork.coins = Label("CoinsText", lobby);
        lobbyNetwork.gems = Label("GemsText", lobby);
        lobbyNetwork.rank = Label("RankText", lobby);

        Login login = manager.AddComponent<Login>();
        login.usernameInput = Make("UsernameInput", loginPanel).AddComponent<InputField>();
        login.passwordInput = Make("PasswordInput", loginPanel).AddComponent<InputField>();
        login.RegisterPanel = registerPanel;
        login.LoginPanel = loginPanel;
        login.namePickGui = namePickGui;
        login.lobbyNetwork = lobbyNetwork;
        // Handlers are bound as method groups on these component instances, so a click calls the
        // very objects whose fields are set here.
        Press("LoginButton", loginPanel, login.OnClickLoginToDB);
        Press("CreateAccountButton", loginPanel, login.CreateAccount);

        DataInserter inserter = manager.AddComponent<DataInserter>();
        inserter.usernametext = Label("RegisterUsername", registerPanel);
        inserter.passwordtext = Label("RegisterPassword", registerPanel);
        inserter.emailtext = Label("RegisterEmail", registerPanel);
        inserter.RegisterPanel = registerPanel;
        inserter.LoginPanel = loginPanel;
        Press("CreateButton", registerPanel, inserter.CreateUser);
        // The register panel's cancel button calls Login, not DataInserter.
        Press("CancelButton", registerPanel, login.OnClick_CancelRegister);

        BuyModels buyModels = shop.AddComponent<BuyModels>();
        buyModels.CharacterSelectPanel = shop;
        buyModels.Lobby = lobby;
        buyModels.LoginPanel = loginPanel;
        buyModels.CurrentRoom = currentRoom;
        // Cathedral and Terrain are root objects outside the canvas, and both start inactive.
        buyModels.Cathedral = Make("Cathedral", null, false);
        buyModels.Terrain = Make("Terrain", null, false);
        buyModels.PlayerName = Label("ShopPlayerName", shop);
        buyModels.PlayerLevel = Label("ShopLevel", shop);
        buyModels.PlayerCoins = Label("ShopCoins", shop);
        buyModels.PlayerGems = Label("ShopGems", shop);
        buyModels.PlayerRank = Label("ShopRank", shop);
        buyModels.CostText = Label("CostText", shop);
        buyModels.GemCostText = Label("GemCostText", shop);
        // The four models get indexes 0 to 3 in this order, matching the four Owned flags, sent as
        // CM0 to CM3, of the web server's accounts.
        foreach (string model in new[] { "CharacterZero", "CharacterOne", "CharacterTwo", "CharacterThree" })
            buyModels.models.Add(Make(model, shop));
        // The BuySelectText label is made as a child of BuySelectButton.
        buyModels.BuySelectText = Label("BuySelectText", Press("BuySelectButton", shop, buyModels.BuyThisModel).gameObject);
        Press("LeftButton", shop, buyModels.ModelLeft);
        Press("RightButton", shop, buyModels.ModelRight);
        Press("CloseButton", shop, buyModels.CloseCharacterSelectPanel);
        Press("CharactersButton", lobby, buyModels.OnClickOpenCharacterSelectPanel);

        RoomStateManager roomState = manager.AddComponent<RoomStateManager>();
        // RoomStateText starts as "Visible" and OnlineStatus as "Online".
        roomState.roomStateText = Label("RoomStateText", currentRoom, "Visible");
        Press("RoomStateButton", currentRoom, roomState.changeText);
        PlayerPrivateMessage privateMessage = manager.AddComponent<PlayerPrivateMessage>();
        privateMessage.status = Label("OnlineStatus", currentRoom, "Online");
        Press("PrivateMessageButton", currentRoom, privateMessage.OnClick_TypePrivateMessage);

        Make("DataLoader").AddComponent<DataLoader>();

        // The persistent object: DDOL and PhotonManager together.
        GameObject gameController = Make("GameController");
        DDOL ddol = gameController.AddComponent<DDOL>();
        ddol.LoginPanel = loginPanel;
        ddol.lobbyNetwork = lobbyNetwork;
        ddol.namePickGui = namePickGui;
        ddol.chatGui = namePickGui.chatGui;
        PhotonManager photonManager = gameController.AddComponent<PhotonManager>();
        // uITxt is private, so it is set by reflection. If the field is renamed, GetField returns
        // null and SetValue throws a NullReferenceException.
        typeof(PhotonManager).GetField("uITxt", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(photonManager, Label("StatusText", currentRoom));
        Press("CreateRoomButton", currentRoom, photonManager.CreateRoom);
        Press("ReloadButton", currentRoom, photonManager.ReloadGame);
    }

    static void BuildGameScene()
    {
        GameObject canvas = Make("Canvas");
        GameObject managerObject = Make("GameManager");
        // View ID 1 is below 1000, so isMine treats it as a scene view of the master client. Every
        // client builds this scene with the same ID, so an RPC sent for view 1 reaches each
        // client's GameManager.
        managerObject.AddComponent<PhotonView>().viewID = 1;
        GameManager game = managerObject.AddComponent<GameManager>();
        AttackUI attackUI = Make("AttackUI").AddComponent<AttackUI>();

        // readyPanel and ReadyPanel both hold the same object.
        game.readyPanel = game.ReadyPanel = Make("ReadyPanel", canvas);
        game.GameInstructionsTitle = Label("InstructionsTitle", game.ReadyPanel);
        game.GameInstructionsBody = Label("InstructionsBody", game.ReadyPanel);
        game.GameEnd = Label("GameEnd", game.ReadyPanel);
        game.RemotePlayerText = Label("RemotePlayerText", game.ReadyPanel);
        game.readyButton = Press("ReadyButton", game.ReadyPanel, game.OnClickReadyButton);
        // The round banner starts inactive with the text "Round 1", and the field keeps its
        // GameObject.
        game.roundStarted = Label("RoundStarted", canvas, "Round 1", false).gameObject;
        game.info = Label("Info", canvas);
        game.counterTxt = Label("Counter", canvas);
        game.startCounter = Label("StartCounter", canvas, "", false);
        game.myPlayerHealthTxt = Label("MyHealthText", canvas);
        game.otherPlayerHealthTxt = Label("OtherHealthText", canvas);
        // As with damageTxt, index 0 is the My object and index 1 the Other one. Both bars start
        // at 15.
        game.healthBars = new[] { Make("MyHealthBar", canvas).AddComponent<Slider>(), Make("OtherHealthBar", canvas).AddComponent<Slider>() };
        game.healthBars[0].value = game.healthBars[1].value = 15;
        game.damageTxt = new[] { Label("MyDamageText", canvas), Label("OtherDamageText", canvas) };
        // AttackButton starts inactive and has no listener from here.
        game.attackButton = Press("AttackButton", canvas, null, false);
        game.winnerUI = Make("WinPanel", canvas, false);
        game.retryButton_1 = Press("RetryButton1", game.winnerUI);
        game.loseUI = Make("LosePanel", canvas, false);
        game.retryButton_2 = Press("RetryButton2", game.loseUI);
        game.drawUI = Make("DrawPanel", canvas, false);
        game.retryButton_3 = Press("RetryButton3", game.drawUI);

        attackUI.myCoinsTxt = Label("MyCoins", canvas);
        attackUI.opponentCoinsTxt = Label("OpponentCoins", canvas);
        // Two blank sprites fill the button art.
        attackUI.buttonSpr = new[] { new Sprite(), new Sprite() };
        attackUI.bodyParts = Make("BodyParts", canvas);
        attackUI.attackSprs = new Image[3];
        attackUI.bodySprs = new Image[3];
        string[] attackTypes = { "Attack", "Block", "LifeSteal" }, bodyParts = { "Head", "Chest", "Legs" };
        for (int i = 0; i < 3; i++)
        {
            // Copying i into choice gives each lambda its own value, 1 to 3. A lambda that used i
            // would read it after the loop, when it is 3, so every button would pass 4.
            int choice = i + 1;
            attackUI.attackSprs[i] = Press(attackTypes[i], canvas, () => attackUI.OnclickAttackType(choice)).gameObject.AddComponent<Image>();
            Button part = Press(bodyParts[i], attackUI.bodyParts, () => attackUI.onSelectBodyPart(choice));
            attackUI.bodySprs[i] = part.gameObject.AddComponent<Image>();
            // Each body-part button gets a child named after the part plus Value, holding a Text
            // named after the part plus ValueText, for example Head, HeadValue, HeadValueText.
            Label(bodyParts[i] + "ValueText", Make(bodyParts[i] + "Value", part.gameObject));
        }
    }

    // Makes the player prefab "Taninty".
    class PrefabPool : IPunPrefabPool
    {
        /// <summary>
        /// The prefab ID becomes the object's name, and the rotation is not used. The PhotonView
        /// starts with no view ID; PhotonNetwork.Make sets it after this returns.
        /// </summary>
        public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
        {
            GameObject player = new GameObject(prefabId);
            player.transform.position = position;
            player.AddComponent<PhotonView>();
            player.AddComponent<Animation>();
            player.AddComponent<PlayerController>();
            return player;
        }

        public void Destroy(GameObject gameObject) => UnityEngine.Object.Destroy(gameObject);
    }
}
