/*
 * Maps the protocol's message classes to their direction and turns an incoming command number into
 * a parsed message object. SendPackets and ReceivePackets list the types the client writes and
 * reads. Some types, such as Ping or BroadcastKick, appear in both lists because one class handles
 * both directions. CreatePacket is the dispatch point for received data. The reader must already
 * be past the header, because each class's BinaryReader constructor starts at the first body field
 * and consumes the rest from the same reader.
 */
using System;
using System.IO;
using CalviLor;

namespace FreekickPacket {
    class PacketList
    {
        /// <summary>
        /// Outgoing message types. Their order here has no effect on dispatch, because CreatePacket
        /// only handles received types.
        /// </summary>
        static public Type[] SendPackets = {
               typeof(RequestCreateUser),
               typeof(RequestLoginUser),
               typeof(RequestConnectUser),
               typeof(Ping),
               typeof(RequestRivalList),
               typeof(RequestAddRival),
               typeof(RequestDeleteRival),
               typeof(RequestRivalMatch),
               typeof(RequestCancelRivalMatch),
               typeof(ReplyConfirmRivalMatch),
               typeof(MatchReady),
               typeof(MatchExit),
               typeof(RequestQuickMatch),
               typeof(RequestCancelQuickMatch),
               typeof(RequestScoreChart),
               typeof(RequestUpdateScoreChart),
               typeof(Broadcast),
               typeof(BroadcastKick),
               typeof(BroadcastAttackerShoot),
               typeof(UpdateCostume),
               typeof(StageInfo),
               typeof(LoadComplete),
               typeof(LoadGame),
               typeof(BroadcastChatMsg),
               typeof(UpdatePing),
               typeof(RequestGameData),
               typeof(RequestGift),
               typeof(Briraren_CS_BUY_ITEM_REG_V2)
           };

        /// <summary>
        /// Incoming message types. Each entry has a matching case in CreatePacket, in the same
        /// order. Adding a received type therefore means adding it both here and to the switch.
        /// </summary>
        static public Type[] ReceivePackets = {
                typeof(ServerInfo),
                typeof(ReplyCreateUser),
                typeof(ReplyLoginUser),
                typeof(ReplyConnectUser),
                typeof(Ping),
                typeof(ReplyRivalList),
                typeof(ReplyAddRival),
                typeof(ReplyDeleteRival),
                typeof(ReplyRivalMatch),
                typeof(RequestConfirmRivalMatch),
                typeof(BroadcastMatchReady),
                typeof(BroadcastMatchExit),
                typeof(ReplyQuickMatchFailed),
                typeof(ReplyScoreChart),
                typeof(ReplyUpdateScoreChart),
                typeof(Broadcast),
                typeof(BroadcastMatchAgreement),
                typeof(StartGame),
                typeof(BroadcastGameResult),
                typeof(BroadcastKick),
                typeof(BroadcastAttackerShoot),
                typeof(LoadGame),
                typeof(BroadcastChatMsg),
                typeof(ReplyGameData),
                typeof(ReplyGift),
                typeof(Briraren_SC_BUY_ITEM_REG_V2),
                typeof(ReplyKick)
        };

        /// <summary>
        /// Builds the message whose ID constant equals cmd and passes it the reader, so its
        /// constructor parses the body and leaves b advanced past it. For example, cmd 3015 matches
        /// ReplyKick.ID, and four 32-bit integers are read.
        /// </summary>
        static public ReceivedPacket CreatePacket(UInt16 cmd, BinaryReader b)
        {
            // The case labels are each class's const ID. Two received classes sharing an ID would
            // make duplicate case labels, which fails to compile rather than letting one silently
            // shadow the other.
            switch (cmd)
            {
                case ServerInfo.ID:
                    return new ServerInfo(b);

                case ReplyCreateUser.ID:
                    return new ReplyCreateUser(b);

                case ReplyLoginUser.ID:
                    return new ReplyLoginUser(b);

                case ReplyConnectUser.ID:
                    return new ReplyConnectUser(b);

                case Ping.ID:
                    return new Ping(b);

                case ReplyRivalList.ID:
                    return new ReplyRivalList(b);

                case ReplyAddRival.ID:
                    return new ReplyAddRival(b);

                case ReplyDeleteRival.ID:
                    return new ReplyDeleteRival(b);

                case ReplyRivalMatch.ID:
                    return new ReplyRivalMatch(b);

                case RequestConfirmRivalMatch.ID:
                    return new RequestConfirmRivalMatch(b);

                case BroadcastMatchReady.ID:
                    return new BroadcastMatchReady(b);

                case BroadcastMatchExit.ID:
                    return new BroadcastMatchExit(b);

                case ReplyQuickMatchFailed.ID:
                    return new ReplyQuickMatchFailed(b);

                case ReplyScoreChart.ID:
                    return new ReplyScoreChart(b);

                case ReplyUpdateScoreChart.ID:
                    return new ReplyUpdateScoreChart(b);

                case Broadcast.ID:
                    return new Broadcast(b);

                case BroadcastMatchAgreement.ID:
                    return new BroadcastMatchAgreement(b);

                case StartGame.ID:
                    return new StartGame(b);

                case BroadcastGameResult.ID:
                    return new BroadcastGameResult(b);

                case BroadcastKick.ID:
                    return new BroadcastKick(b);

                case BroadcastAttackerShoot.ID:
                    return new BroadcastAttackerShoot(b);

                case LoadGame.ID:
                    return new LoadGame(b);

                case BroadcastChatMsg.ID:
                    return new BroadcastChatMsg(b);

                case ReplyGameData.ID:
                    return new ReplyGameData(b);

                case ReplyGift.ID:
                    return new ReplyGift(b);

                case Briraren_SC_BUY_ITEM_REG_V2.ID:
                    return new Briraren_SC_BUY_ITEM_REG_V2(b);

                case ReplyKick.ID:
                    return new ReplyKick(b);

                // A cmd with no matching case throws ArgumentOutOfRangeException with the number
                // in its text, and nothing is read from b. The caller gets an exception, never
                // null, and must handle it before continuing on the stream.
                default:
                    throw new ArgumentOutOfRangeException(String.Format("invalid packet cmd:{0}", cmd));
            }
        }
    }
}
