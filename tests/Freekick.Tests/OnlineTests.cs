/*
 * Plays the online flows against a StubServer created for each test, since xUnit builds a new
 * instance per test and calls Dispose afterwards. The constructor copies the shipped Resources
 * into a temp folder, rewrites the HTTP port in its buildinfo and points Host.resourcesFolder
 * there; Dispose restores the folder and deletes the copy. The helpers build on each other:
 * ToServerChosen, then Join, then ToLobby, then ToMatchReady. Until runs engine frames in real
 * time until a condition holds. Each second player from Peer is kept in _peers, and Dispose closes
 * them before stopping the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CalviLor;
using FreekickPacket;
using FreekickServer;
using UnityEngine;
using Xunit;

// Jobs 23 and 25-30 through the start against the server stand-in, started in this process on free
// loopback ports; the client finds it through a buildinfo of the test's own (the shipped one with the
// HTTP port changed) in a temp Resources folder. The engine runs one scene at a time, so a second
// player is a plain packet client speaking GameSocket's framing, as the server tests do.
[Collection("Engine")]
public class OnlineTests : IDisposable
{
    readonly StubServer _server;
    readonly string _resources;
    /// <summary>
    /// Read by a field initializer, so it holds the shipped folder from before the constructor
    /// replaces it; Dispose puts it back.
    /// </summary>
    readonly string _shippedResources = Host.resourcesFolder;
    readonly List<Peer> _peers = new List<Peer>();

    public OnlineTests()
    {
        // Free asks for port 0 everywhere, so the system picks the ports and the test reads the
        // real ones from _server.Options afterwards.
        _server = new StubServer(Free()).Start();
        _resources = Path.Combine(Path.GetTempPath(), "online-" + Guid.NewGuid());
        // Every file is copied with its relative path kept, so the client finds the same layout in
        // the temp folder.
        foreach (string f in Directory.GetFiles(_shippedResources, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(_resources, Path.GetRelativePath(_shippedResources, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        // The binary buildinfo is turned into XML text, the fixed HTTP port is replaced by the
        // server's real one, and XmlToZml writes it back over the copied Platform/buildinfo.bytes;
        // if the text lacks that exact host and port, Replace changes nothing.
        string xml = Zml.LoadZml(File.ReadAllBytes(Path.Combine(_shippedResources, "Platform", "buildinfo.bytes")));
        File.WriteAllText(Path.Combine(_resources, "buildinfo.xml"), xml.Replace("127.0.0.1:18180/", "127.0.0.1:" + _server.Options.HttpPort + "/"));
        Zml.XmlToZml(Path.Combine(_resources, "buildinfo.xml"), Path.Combine(_resources, "Platform", "buildinfo.bytes"));
        // Switched only after the copy and the rewrite are complete.
        Host.resourcesFolder = _resources;
    }

    static ServerOptions Free()
    {
        // CarrierPorts is five zeros, so the carrier ports are chosen by the system as well.
        return new ServerOptions { HttpPort = 0, LoginPort = 0, GamePort = 0, BrirarenPort = 0, CarrierPorts = new int[5] };
    }

    [Fact]
    public void Job23_TheGiftCheckAtTheTitleQueuesGiftsThatTheGiftButtonClaims()
    {
        // NetworkGO reaches the carrier server on its own ports (fixed in the code), on the host the setting names
        using (StubServer carrier = CarrierServer())
        using (PlayerSession p = new PlayerSession())
        {
            // Gifts are kept under the device ID the client reports, so both are queued for this
            // player.
            string device = RalratiaADBinding.getAndroidID();
            carrier.Carrier.AddGift(device, 1, 500);
            carrier.Carrier.AddGift(device, 2, 7);
            p.Run("wait 4");
            // Both gifts must arrive during the title, before Start is tapped.
            Until(() => SaveData.GetGiftItemCount() == 2);                     // the check at the title, answered
            p.Run("tap Start", "wait 1", "tap Cancel");
            // The balances are read after the first-run prompt, so the checks below count only the
            // two gifts.
            int money = SaveData.GetGameMoney(), coco = SaveData.GetCoco();
            Assert.Contains("You received 500 coins!", p.Run("tap Gift", "screen"));
            Assert.Contains("You received 7 Coco!", p.Run("tap CenterOK", "tap Gift", "screen"));
            // Once both gifts are claimed, the Gift button is no longer shown.
            Assert.DoesNotContain("Gift  [UIButton]", p.Run("tap CenterOK", "screen"));
            Assert.Equal(money + 500, SaveData.GetGameMoney());
            Assert.Equal(coco + 7, SaveData.GetCoco());
        }
    }

    // a server on NetworkGO's ports; another test run on this machine may hold them for a moment
    static StubServer CarrierServer()
    {
        // Retries every 100 ms; when i reaches 100 the filter no longer matches and the
        // SocketException escapes, ending the wait after about ten seconds.
        for (int i = 0; ; i++)
        {
            ServerOptions o = Free();
            // Only the carrier ports take the fixed defaults of a new ServerOptions; the other
            // ports stay free.
            o.CarrierPorts = new ServerOptions().CarrierPorts;
            StubServer s = new StubServer(o);
            // Stop releases whatever this attempt managed to bind before the next try.
            try { return s.Start(); }
            catch (System.Net.Sockets.SocketException) when (i < 100) { s.Stop(); Thread.Sleep(100); }
        }
    }

    public void Dispose()
    {
        foreach (Peer p in _peers) p.Close();
        _server.Stop();
        Host.resourcesFolder = _shippedResources;
        Directory.Delete(_resources, true);
    }

    // frames in real time until the condition holds (the server answers in real time)
    static void Until(Func<bool> condition, float seconds = 10f)
    {
        // RunUntil returns false when the time runs out, which fails the test; the default limit
        // is ten seconds.
        Assert.True(EngineLoop.RunUntil(condition, seconds));
    }

    /// <summary>
    /// Renders the whole UI on every call and matches a substring of it.
    /// </summary>
    static bool Shows(string text) { return UIScreen.Render().Contains(text); }

    static bool In(Phase phase) { return NetEventHandler.instance.curPhase == phase; }

    static NetEventHandler Net { get { return NetEventHandler.instance; } }

    // launch, dismiss the first-run prompt, matchup: warning, notice, server list, the server
    static void ToServerChosen(PlayerSession p)
    {
        // Cancel here dismisses the first-run notification prompt.
        p.Run("wait 4", "tap Start", "wait 1", "tap Cancel", "tap Matchup");
        Assert.Contains("The network connection is unstable.", p.Run("screen"));
        p.Run("tap OK");
        // The server's notice arrives over the network, so it is waited for instead of read at
        // once.
        Until(() => Shows("Welcome! This is the local stand-in server."));
        p.Run("tap CenterOK");
        Until(() => Shows("panel: Panel_Online_SelectServer"));
        Assert.Contains("\"Local\"", p.Run("tap Server(Clone)", "screen"));
        p.Run("tap ServerOK");
    }

    // first run: country and id, then login and connect to the lobby
    static void Join(PlayerSession p, string id)
    {
        Until(() => Shows("panel: Panel_Online_SelectCountry"));
        // JoinOK sends the country and the ID to the server to create the user.
        p.Run("tap KR", "tap CountryOK", "type JoinId " + id, "tap JoinOK");
    }

    static void ToLobby(PlayerSession p, string id)
    {
        ToServerChosen(p);
        Join(p, id);
        // The lobby counts as reached only when the phase has changed, the ranking group exists
        // and the first score chart reply has arrived.
        Until(() => In(Net._matchupPhase) && MatchupRankingGroup._instance != null && Net._matchupPhase.replyScoreChart != null);
    }

    [Fact]
    public void Job25_MatchupEntryShowsWarningNoticeAndServerListThenLogsIn()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToServerChosen(p);
            Until(() => In(Net._selectCountryPhase));    // connected to the login server; no country yet
            // The client must be connected to the login server the stub announced, on its real
            // port.
            Assert.Equal("127.0.0.1", Net._matchingServerIP);
            Assert.Equal(_server.Options.LoginPort, Net._matchingServerPort);
        }
    }

    [Fact]
    public void Job26_FirstRunSelectsCountryAndCreatesTheUserAfterRefusingAShortId()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToServerChosen(p);
            Until(() => Shows("panel: Panel_Online_SelectCountry"));
            // "a b" is three characters, so the client refuses it before anything is sent.
            p.Run("tap KR", "tap CountryOK", "type JoinId a b", "tap JoinOK");
            Assert.Contains("at least 4 characters", p.Run("screen"));
            p.Run("type JoinId kicker", "tap JoinOK");
            Until(() => In(Net._matchupPhase));
            Assert.Equal("kicker", SaveData.GetID());
            Assert.Equal("KR", SaveData.GetCountry());
            // The country must also be stored in the server's own record of the user.
            Assert.Equal("KR", _server.Lobby.Find("kicker").Country);
        }
    }

    [Fact]
    public void Job27_LobbyShowsRivalsGameDataAndChartAndThePingKeepsTheConnection()
    {
        _server.Options.RewardMoneyPercent = 150;
        Peer bob = Peer("bobby");
        using (PlayerSession p = new PlayerSession())
        {
            ToLobby(p, "kicker");
            // With the server's 150 percent, a base of 100 gives 150, which shows the client took
            // the percentage from the server.
            Assert.Equal(150, Constants.instance.CalcMatchupGameMoney(100, 0));
            // Bob adds the player as a rival first, so the player's own add below finds the
            // relation on both sides.
            bob.Ask<ReplyAddRival>(new RequestAddRival("kicker"));
            p.Run("tap AddRival", "type RivalId bobby", "tap AddRivalOK");
            Until(() => Shows("The rival was added."));
            p.Run("tap CenterOK");
            Until(() => Shows("\"BOBBY\"") && Shows("\"ON\""));           // the rival list
            p.Run("tap RivalChart");                                           // both at 0 points: one shared rank, me also in the list
            Until(() => Net._matchupPhase.replyScoreChart._top_scores.Count == 2);
            Assert.Contains("MyRow/Name/Text  [SpriteText] \"KICKER\"", p.Run("screen"));
            p.Run("tap WorldChart");
            Until(() => Net._matchupPhase.replyScoreChart._score_chart_type == (byte)ScoreChartType.SCORECHARTTYPE_MULTIPLAY);
            Assert.Contains("Row2/Name/Text  [SpriteText] \"KICKER\"", p.Run("screen"));
            p.Run();
            string log = p.Run("wait 40");                                     // pings every 30 s
            // Each Run's output is appended to log until the ping line appears in it.
            Until(() => (log += p.Run()).Contains("[Ping]"));
            Assert.True(Net.socketConnected);
            // A digit right after the colon means the latency is not negative.
            Assert.Matches(@"Latency : \d", log);                             // received - sent: not negative
        }
    }

    // the second player's costume: the one the first wears (items of the shop catalogue)
    static CostumeInfo Costume()
    {
        // Reads the first player's gender and worn items from SaveData, casting each item ID to
        // short for the packet.
        ShopItemInfo.Gender g = SaveData.GetGender();
        Func<ShopItemInfo.ItemType, short> item = t => (short)SaveData.GetWearedItemID(g, (int)t);
        return new CostumeInfo
        {
            _face = item(ShopItemInfo.ItemType.FACE), _hair = item(ShopItemInfo.ItemType.HAIR), _skin = item(ShopItemInfo.ItemType.SKIN),
            _jersey = item(ShopItemInfo.ItemType.SHIRT), _pants = item(ShopItemInfo.ItemType.PANTS), _shoes = item(ShopItemInfo.ItemType.SHOES),
            _glove = item(ShopItemInfo.ItemType.GLOVES), _expression = item(ShopItemInfo.ItemType.EXPRESSION), _acc = item(ShopItemInfo.ItemType.ACC)
        };
    }

    // both press quick match and the server pairs them: the match ready screen
    Peer ToMatchReady(PlayerSession p)
    {
        ToLobby(p, "kicker");
        // the first player's stage: the situation without keeper or wall (scores under 300)
        Constants.instance._selectSituationLevelFactor1 = 100;
        Constants.instance._selectSituationLevelFactor2 = 1;
        Constants.instance._selectSituationLevelFactor3 = 0;
        Peer bob = Peer("bobby");
        // The costume goes to the server before the queue request, so the match has it to show.
        bob.Send(new UpdateCostume(Costume()));
        // The player queues first; Bob's request then lets the server pair the two.
        p.Run("tap QuickMatch");
        bob.Send(new RequestQuickMatch());
        // The server's agreement reaches Bob before the client enters its match ready phase.
        bob.Wait<BroadcastMatchAgreement>();
        Until(() => In(Net._matchReadyPhase));
        return bob;
    }

    [Fact]
    public void Job28_QuickMatchReadyChatLoadKicksBothWaysResultAndBackToTheLobby()
    {
        using (PlayerSession p = new PlayerSession())
        {
            Peer bob = ToMatchReady(p);
            string ready = p.Run("screen");
            Assert.Contains("OpponentId/Text  [SpriteText] \"BOBBY\"", ready);
            Assert.Contains("MeId/Text  [SpriteText] \"KICKER\"", ready);
            // The line tapped as ChatLine(Clone)[2] is the one Bob must receive as Chat_Message_2.
            p.Run("tap Chat", "wait 0.1", "tap ChatLine(Clone)[2]");
            Assert.Equal((uint)StringTable.StringId.Chat_Message_2, bob.Wait<BroadcastChatMsg>()._chatIndex);
            bob.Send(new BroadcastChatMsg((uint)StringTable.StringId.Chat_Message_5));
            Until(() => Shows("OpponentBalloon(Clone)") && Shows(StringTable._instance.GetItem(StringTable.StringId.Chat_Message_5)));

            int energy = SaveData.GetEnergyCurr(), money = SaveData.GetGameMoney();
            bob.Send(new MatchReady());
            Until(() => Shows("OpponentReady"));
            p.Run("tap Ready");
            Assert.Equal(new byte[50], bob.Wait<LoadGame>()._stage_info.ToArray());
            bob.Send(new LoadComplete());
            bob.Wait<StartGame>();
            Until(() => In(Net._gameplayPhase) && !PopupWindow._instance.isShow);
            // Starting the game uses one unit of energy.
            Assert.Equal(energy - 1, SaveData.GetEnergyCurr());

            // my kick goes to the other player; the other's kick reaches the game's winning score
            p.Run("press BallButton 0 5", "wait 0.2", "drag BallButton 0 15", "release BallButton");
            BroadcastKick mine = bob.Wait<BroadcastKick>();
            // A result of 0 for this kick means it did not score.
            Assert.Equal(0, mine._score_detail._result);
            BroadcastKick theirs = new BroadcastKick { _score_detail = new ScoreDetail(0, 3000, 100, 0, 50, 0, 0) };
            bob.Send(theirs);
            // The server's reply counts Bob's kick as sequence 1.
            Assert.Equal(1, bob.Wait<ReplyKick>()._myKickSequence);
            BroadcastGameResult result = bob.Wait<BroadcastGameResult>();
            Until(() => Net._matchResultPhase.gameplayWaiting);
            // The board is shown only after the delay the gameplay waits before the result.
            string board = p.Run("wait 6", "screen");                          // the result follows after a delay
            Assert.Contains("Score/Text  [SpriteText] \"3150\"", board);          // the other's goal on its board
            Assert.Contains("Bonuses  [UIScrollList] items=2", board);

            // the result: the other player won; coins for my goal, back to the lobby after the auto skip
            Until(() => In(Net._matchResultPhase));
            string screen = p.Run("screen");
            Assert.Contains("OpponentWins  [UIButton]", screen);
            Assert.Contains("MeWins  [UIButton] disabled", screen);
            // FinishGame resets stageScore to 0.
            Assert.Equal(0, GameManager.instance.stageScore);                  // the game was finished (FinishGame)
            Assert.True(SaveData.GetGameMoney() > money);
            // The server's stored win points must equal the new score it sent in the first entry
            // of the result.
            Assert.Equal(_server.Lobby.Find("kicker").WinPoints, result._result_data[0]._new_scoreinfo._score);
            p.Run("tap AddRival");                                             // the opponent as a rival, from the result
            Until(() => _server.Lobby.Find("kicker").Rivals.Contains("bobby"));
            p.Run("tap CenterOK");
            // The result panel leaves by itself after its auto skip delay.
            p.Run("wait 11");
            Until(() => In(Net._matchupPhase));
        }
    }

    [Fact]
    public void Job28_TheOtherPlayerLeavingDuringTheGameLosesIt()
    {
        using (PlayerSession p = new PlayerSession())
        {
            Peer bob = ToMatchReady(p);
            bob.Send(new MatchReady());
            p.Run("tap Ready");
            bob.Wait<LoadGame>();
            bob.Send(new LoadComplete());
            bob.Wait<StartGame>();
            // Closing Bob's connection mid-game makes him lose the match, so the player wins and
            // the server records 20 win points.
            bob.Close();
            Until(() => Net._matchResultPhase.gameplayWaiting);
            p.Run("wait 6");
            Until(() => In(Net._matchResultPhase));
            Assert.Contains("MeWins  [UIButton]\n", p.Run("screen"));
            Assert.Equal(20, _server.Lobby.Find("kicker").WinPoints);
        }
    }

    [Fact]
    public void Job28_QuickMatchCancelAndExitOnEitherSide()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToLobby(p, "kicker");
            // With 0.3 s of waiting and no other player queued, the server answers with the
            // failure.
            _server.Options.QuickMatchWaitSeconds = 0.3;                      // nobody else: the failure reply
            p.Run("tap QuickMatch");
            Until(() => Shows("No other player is online"));
            p.Run("tap CenterOK");
            Until(() => Shows("panel: Panel_Online_Matchup") && !PopupWindow._instance.isShow);
            // A longer wait leaves time to cancel by hand before the server gives up.
            _server.Options.QuickMatchWaitSeconds = 10;
            p.Run("tap QuickMatch");
            Assert.Contains("Looking for an opponent...", p.Run("screen"));
            p.Run("tap CenterCancel");
            // Cancelling must also take the player out of the server's queue.
            Until(() => !_server.Lobby.Find("kicker").Queued);
            Peer bob = Peer("bobby");
            bob.Send(new UpdateCostume(Costume()));
            p.Run("tap QuickMatch");
            bob.Send(new RequestQuickMatch());
            bob.Wait<BroadcastMatchAgreement>();
            Until(() => In(Net._matchReadyPhase));
            // When Bob exits from the ready screen, the player sees a popup naming him and returns
            // to the lobby.
            bob.Send(new MatchExit { _reason = (byte)MatchExitReason.MATCHEXITREASON_USER_EXIT });
            Until(() => Shows("bobby"));
            p.Run("tap CenterOK");
            Until(() => In(Net._matchupPhase));
            p.Run("tap QuickMatch");
            bob.Send(new RequestQuickMatch());
            bob.Wait<BroadcastMatchAgreement>();
            Until(() => In(Net._matchReadyPhase));
            // When the player exits, Bob is told who left, and the client is back in the lobby at
            // once, without waiting.
            p.Run("tap Exit");
            Assert.Equal("kicker", bob.Wait<BroadcastMatchExit>()._id);
            Assert.Equal(Net._matchupPhase, Net.curPhase);
        }
    }

    [Fact]
    public void Job29_RivalMatchRefusedByTheOtherPlayerThenTheRivalIsDeleted()
    {
        Peer bob = Peer("bobby");
        using (PlayerSession p = new PlayerSession())
        {
            ToLobby(p, "kicker");
            p.Run("tap AddRival", "type RivalId kicker", "tap AddRivalOK");
            // The client refuses its own ID at once, without asking the server.
            Assert.Contains("your own ID", p.Run("screen"), StringComparison.OrdinalIgnoreCase);
            p.Run("type RivalId nobody", "tap AddRivalOK");
            // An ID the server does not know is refused with the server's error.
            Until(() => Shows(StringTable._instance.GetItem(StringTable.StringId.AddRival_ErrorMessage_UnknownID)));
            p.Run("type RivalId bobby", "tap AddRivalOK");
            Until(() => Shows("The rival was added."));
            p.Run("tap CenterOK");
            Until(() => Shows("\"BOBBY\""));
            p.Run("tap Rival(Clone)", "tap RivalMatch");
            RequestConfirmRivalMatch ask = bob.Wait<RequestConfirmRivalMatch>();
            Assert.Equal("kicker", ask._requester_winpoint._id);
            // Bob answers the confirmation with a refusal, which the player sees as declined.
            bob.Send(new ReplyConfirmRivalMatch { _result = (byte)RivalMatchResult.RIVALMATCHRESULT_REFUSED });
            Until(() => Shows("Your rival declined the match."));
            p.Run("tap CenterOK", "tap Rival(Clone)", "tap DeleteRival");
            Until(() => Shows("The rival was deleted."));
            p.Run("tap CenterOK");
            // The rival list must be empty in the client and on the server.
            Until(() => In(Net._matchupPhase) && Net._matchupPhase.rivalList.Count == 0);
            Assert.Empty(_server.Lobby.Find("kicker").Rivals);
        }
    }

    [Fact]
    public void Job29_AnAcceptedRivalMatchOpensTheMatchWhereTheOpponentIsAddedAsARival()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToLobby(p, "kicker");
            Peer bob = Peer("bobby");
            bob.Send(new UpdateCostume(Costume()));
            // Bob challenges the player directly, without having added the player as a rival.
            bob.Send(new RequestRivalMatch { _id = "kicker" });
            Until(() => Shows("bobby challenges you"));
            p.Run("tap OK");
            Assert.Equal((byte)RivalMatchResult.RIVALMATCHRESULT_SUCCESS, bob.Wait<ReplyRivalMatch>()._result);
            bob.Wait<BroadcastMatchAgreement>();
            Until(() => In(Net._matchReadyPhase));
            p.Run("tap AddRival");
            Until(() => _server.Lobby.Find("kicker").Rivals.Contains("bobby"));
            // After the opponent is added, the AddRival button is no longer shown.
            Assert.DoesNotContain("AddRival  [UIButton]", p.Run("tap CenterOK", "screen"));
            p.Run("tap Exit");
            Assert.Equal((byte)MatchExitReason.MATCHEXITREASON_USER_EXIT, bob.Wait<BroadcastMatchExit>()._reason);
        }
    }

    [Fact]
    public void Job29_ARivalMatchRequestIsAnsweredFromThePopup()
    {
        Peer bob = Peer("bobby");
        using (PlayerSession p = new PlayerSession())
        {
            ToLobby(p, "kicker");
            // Bob adds the player as a rival before he sends his challenges.
            bob.Ask<ReplyAddRival>(new RequestAddRival("kicker"));
            bob.Send(new RequestRivalMatch { _id = "kicker" });
            Until(() => Shows("bobby challenges you"));
            p.Run("tap Cancel");
            Assert.Equal((byte)RivalMatchResult.RIVALMATCHRESULT_REFUSED, bob.Wait<ReplyRivalMatch>()._result);
            Assert.Equal(Net._matchupPhase, Net.curPhase);
            // Before the timeout, Cancel refuses at once and the client stays in the lobby.
            bob.Send(new RequestRivalMatch { _id = "kicker" });                 // unanswered: refused after 15 s
            Until(() => Shows("bobby challenges you"));
            // Sixteen seconds pass the 15-second limit, so the unanswered challenge is refused.
            p.Run("wait 16");
            Assert.Equal((byte)RivalMatchResult.RIVALMATCHRESULT_REFUSED, bob.Wait<ReplyRivalMatch>()._result);
            Assert.Equal(Net._matchupPhase, Net.curPhase);
        }
    }

    [Fact]
    public void Job30_RankingUploadsTheBestsAndShowsWorldAndCountryCharts()
    {
        Peer bob = Peer("bobby");
        // Bob posts 900 before the player uploads 1200, so the player ranks first and Bob second.
        bob.Send(new RequestUpdateScoreChart { _score_update_type = (byte)ScoreUpdateType.SCOREUPDATETYPE_SINGLEARCADE, _score = 900 });
        using (PlayerSession p = new PlayerSession())
        {
            p.Run("wait 4", "tap Start", "wait 1", "tap Cancel");
            SaveData.SetBestScore((int)ScoreUpdateType.SCOREUPDATETYPE_SINGLEARCADE, 1200);
            SaveData.SetBestScore((int)ScoreUpdateType.SCOREUPDATETYPE_SINGLETIMEATTACK, 700);
            // The ranking needs the online login, so OK confirms it and Join creates the user.
            p.Run("tap StatTab", "tap Ranking", "tap OK");
            Join(p, "ranker");
            Until(() => In(Net._rankingPhase) && Shows("Row2/Name/Text  [SpriteText] \"BOBBY\""));
            string arcade = p.Run("screen");
            Assert.Contains("panel: Panel_Online_ArcadeRanking", arcade);
            Assert.Contains("Row1/Name/Text  [SpriteText] \"RANKER\"", arcade);
            Assert.Contains("Row1/Score/Text  [SpriteText] \"1200\"", arcade);
            // The ID used for the ranking is saved so that later visits log in without Join.
            Assert.Equal("ranker", SaveData.GetRankingID());
            p.Run("tap WorldChart");
            Until(() => Net._rankingPhase.replyScoreChart._score_chart_type == (byte)ScoreChartType.SCORECHARTTYPE_SINGLEARCADE);
            p.Run("tap TimeAttackTab");
            Until(() => Shows("panel: Panel_Online_TimeAttackRanking") && Shows("Row1/Score/Text  [SpriteText] \"700\""));
            // The time attack best of 700 must have been uploaded and stored by the server.
            Assert.Equal(700u, _server.Lobby.Find("ranker").TimeAttackBest);
            p.Run("tap Back");
            Assert.Contains("panel: Panel3_Main_Stats1", p.Run("wait 1", "screen"));
            // again from a game's result panel: logged in with the saved ranking id
            UIPanelManager.instance.BringIn(GUIEventHandler1.instance._resultPanel);
            p.Run("tap Ranking");
            Until(() => In(Net._rankingPhase) && Shows("panel: Panel_Online_ArcadeRanking"));
        }
    }

    [Fact]
    public void ALostServerConnectionInTheLobbyLeadsBackToTheMainPanel()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToLobby(p, "kicker");
            // Stopping the server cuts the client's lobby connection.
            _server.Stop();
            Until(() => Shows("The connection to the server was lost."));
            p.Run("tap CenterOK", "wait 1");
            Until(() => Shows("panel: Panel1_Main_Play") && !PopupWindow._instance.isShow);
        }
    }

    [Fact]
    public void BeginPhaseWithNoPhaseEndsTheCurrentOne()
    {
        using (PlayerSession p = new PlayerSession())
        {
            p.Run("wait 4", "tap Start", "wait 1", "tap Cancel");
            Net.BeginPhase(Net._warningPhase);
            // Passing null ends the current phase without starting another and keeps the ended one
            // as lastPhase.
            Net.BeginPhase(null);
            Assert.Null(Net.curPhase);
            Assert.Equal(Net._warningPhase, Net.lastPhase);
        }
    }

    // a second player as a plain packet client: created, logged in and connected to the game server
    Peer Peer(string id)
    {
        // Creates the user on the login server, logs in, then connects to the game server the
        // login reply names, with the session key it issued.
        Peer login = new Peer(_server.Options.LoginPort);
        // The same ID and password are used for the login on the next line.
        login.Ask<ReplyCreateUser>(new RequestCreateUser(id, "01234567", "KR", 1, new List<byte>(new byte[64]), 0));
        ReplyLoginUser ok = login.Ask<ReplyLoginUser>(new RequestLoginUser(id, "01234567", 0));
        login.Close();
        Peer game = new Peer(ok._server_addr._port);
        Guid key = ok._session_key;
        // The key is passed by ref because RequestConnectUser takes it that way.
        Assert.Equal((byte)LoginUserResult.LOGINUSERRESULT_SUCCESS, game.Ask<ReplyConnectUser>(new RequestConnectUser(ref key))._result);
        _peers.Add(game);
        return game;
    }
}

// GameSocket's encrypted framing with the packets of PacketList, pumped on the test's thread
public class Peer : GameSocket
{
    /// <summary>
    /// Filled by onHandlePacket and read by Wait, both under a lock on the list.
    /// </summary>
    readonly List<ReceivedPacket> _packets = new List<ReceivedPacket>();
    bool _up;

    /// <summary>
    /// Connects, then pumps the socket until onConnected reports success, at most 500 times 10 ms,
    /// about five seconds, before the assertion fails.
    /// </summary>
    public Peer(int port) : base("localhost")
    {
        Connect("127.0.0.1", port);
        Pump(() => _up);
    }

    /// <summary>
    /// Set to true only when the connection completed without an exception.
    /// </summary>
    protected override void onConnected(Exception e) { _up = e == null; }
    protected override void onDisconnected(Exception e) { }
    protected override void onHandlePacket(ushort cmd, ReceivedPacket packet) { lock (_packets) _packets.Add(packet); }
    protected override void onEndAuthenticated() { }
    protected override void onAsyncHandlePacket(ushort cmd, ReceivedPacket packet) { }
    /// <summary>
    /// Packets are built by PacketTests.Create from the command number and the reader.
    /// </summary>
    protected override ReceivedPacket createPacket(ushort cmd, BinaryReader b) { return PacketTests.Create(cmd, b); }

    void Pump(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            Update();
            Thread.Sleep(10);
        }
        Assert.True(done());
    }

    // the next packet of type T (the player's frames run meanwhile, as it may be the one to answer)
    public T Wait<T>() where T : ReceivedPacket
    {
        // Each check pumps this socket as well as the engine's frames, since the player's client
        // may have to act before the packet arrives.
        Func<bool> has = () => { Update(); lock (_packets) return _packets.OfType<T>().Any(); };
        Assert.True(EngineLoop.RunUntil(has, 10f));
        lock (_packets)
        {
            // Takes the oldest queued packet of type T and removes it; packets of other types stay
            // for later Waits.
            T p = _packets.OfType<T>().First();
            _packets.Remove(p);
            return p;
        }
    }

    /// <summary>
    /// Sends the request and returns the first queued T, which may be an earlier unread packet of
    /// that type rather than this request's answer.
    /// </summary>
    public T Ask<T>(SendPacket request) where T : ReceivedPacket
    {
        Send(request);
        return Wait<T>();
    }
}
