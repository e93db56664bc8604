// Game-server stand-in (stubs/GameServer): friends, guilds, mail and the arena records
// (FriendMgr, GuildMgr, PostMgr and ArenaMgr operations). The other players are the accounts in
// memory: real devices that connected and the made-up players of the start data, who accept a
// friend request or a guild join at once (a new made-up friend sends friendship points by mail).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using ArenaSystem;
using FriendSystem;
using GuildSystem;
using PostSystem;

namespace GameServer
{
    static partial class Ops
    {
        const int GiftFriendship = 10;

        // ---- Friends ----

        static eSyncFlagGlobal Flag(bool any) { return any ? eSyncFlagGlobal.Added : eSyncFlagGlobal.None; }

        /// <summary>getSyncInfoOPR → whether there are friends, friend requests and gifts, and the server time.</summary>
        [Op("getSyncInfoOPR")]
        static void FriendSyncInfo(Call c)
        {
            c.Ok(Flag(c.Account.Friends.Count > 0), Flag(c.Account.FriendRequestsToMe.Count > 0), Flag(c.Account.Gifts.Count > 0), DateTime.UtcNow);
        }

        static List<MyFriend> MyFriends(Call c)
        {
            return c.Account.Friends.Select(id => c.World.Find(id)).Where(a => a != null).Select(a => c.World.MyFriendOf(c.Account, a)).ToList();
        }

        /// <summary>myFriendSyncOPR(type) → all friends, deletions today, deletion counter reset time, server time, AllSync.</summary>
        [Op("myFriendSyncOPR")]
        static void MyFriendSync(Call c)
        {
            c.Ok(MyFriends(c), c.Account.FriendDeleteCount, DateTime.UtcNow.Date.AddDays(1), DateTime.UtcNow, eSyncReqType.AllSync);
        }

        /// <summary>reqFriendSyncOPR(type) → all requests to the caller, server time, AllSync.</summary>
        [Op("reqFriendSyncOPR")]
        static void RequestSync(Call c)
        {
            List<ReqFriend> requests = c.Account.FriendRequestsToMe.Select(id => c.World.Find(id)).Where(a => a != null).Select(a => c.World.FriendOf<ReqFriend>(a)).ToList();
            c.Ok(requests, DateTime.UtcNow, eSyncReqType.AllSync);
        }

        /// <summary>friendGiftSyncOPR(type) → all gifts waiting, server time, AllSync.</summary>
        [Op("friendGiftSyncOPR")]
        static void GiftSync(Call c)
        {
            c.Ok(c.Account.Gifts, DateTime.UtcNow, eSyncReqType.AllSync);
        }

        /// <summary>getRecommandListOPR → players who are not friends yet and not asked, with the server time.</summary>
        [Op("getRecommandListOPR")]
        static void RecommendFriends(Call c)
        {
            List<ReqFriend> list = c.World.Accounts.Where(a => a != c.Account && !c.Account.Friends.Contains(a.Id) && !a.FriendRequestsToMe.Contains(c.Lord.Id) && !c.Account.FriendRequestsToMe.Contains(a.Id))
                .Take(10).Select(a => c.World.FriendOf<ReqFriend>(a)).ToList();
            c.Ok(list, DateTime.UtcNow);
        }

        static void MakeFriends(Account a, Account b)
        {
            if (!a.Friends.Contains(b.Id)) a.Friends.Add(b.Id);
            if (!b.Friends.Contains(a.Id)) b.Friends.Add(a.Id);
            a.FriendRequestsToMe.Remove(b.Id);
            b.FriendRequestsToMe.Remove(a.Id);
        }

        static void RequestFriend(Call c, Account from, Account to)
        {
            if (to.Npc)
            {
                MakeFriends(from, to);
                SendFriendshipPost(c.World, from, to);   // a made-up player's welcome gift, as a friendship mail
            }
            else if (!to.FriendRequestsToMe.Contains(from.Id))
                to.FriendRequestsToMe.Add(from.Id);
        }

        /// <summary>requestFriendOPR(target) → server time; a made-up player accepts at once.</summary>
        [Op("requestFriendOPR")]
        static void RequestFriendOp(Call c)
        {
            Account target = c.World.Find(c.Arg<long>(0));
            if (target == null || target == c.Account)
            {
                c.Fail((sbyte)FriendErrorCode.NotExist);
                return;
            }
            if (c.Account.Friends.Contains(target.Id))
            {
                c.Fail((sbyte)FriendErrorCode.AlreadyFriend);
                return;
            }
            RequestFriend(c, c.Account, target);
            c.Ok(DateTime.UtcNow);
        }

        /// <summary>requestFriendOPRTEST(requester, target) (test) → server time; requester asks target.</summary>
        [Op("requestFriendOPRTEST")]
        static void RequestFriendTest(Call c)
        {
            Account from = c.World.Find(c.Arg<long>(0));
            Account to = c.World.Find(c.Arg<long>(1));
            if (from == null || to == null)
            {
                c.Fail((sbyte)FriendErrorCode.NotExist);
                return;
            }
            if (!to.FriendRequestsToMe.Contains(from.Id))
                to.FriendRequestsToMe.Add(from.Id);
            c.Ok(DateTime.UtcNow);
        }

        /// <summary>acceptFriendOPR(requester) → the new friend.</summary>
        [Op("acceptFriendOPR")]
        static void AcceptFriend(Call c)
        {
            Account from = c.World.Find(c.Arg<long>(0));
            if (from == null || !c.Account.FriendRequestsToMe.Contains(from.Id))
            {
                c.Account.FriendRequestsToMe.Remove(c.Arg<long>(0));
                c.Fail((sbyte)FriendErrorCode.NotReqFriend);
                return;
            }
            MakeFriends(c.Account, from);
            c.Ok(c.World.MyFriendOf(c.Account, from));
        }

        /// <summary>rejectFriendOPR(requester) → the request removed.</summary>
        [Op("rejectFriendOPR")]
        static void RejectFriend(Call c)
        {
            Account from = c.World.Find(c.Arg<long>(0));
            if (from == null || !c.Account.FriendRequestsToMe.Remove(from.Id))
            {
                c.Fail((sbyte)FriendErrorCode.NotReqFriend);
                return;
            }
            c.Ok(c.World.FriendOf<ReqFriend>(from));
        }

        /// <summary>deleteFriendOPR(friend) → the friend removed, deletions today, counter reset time, server time.</summary>
        [Op("deleteFriendOPR")]
        static void DeleteFriend(Call c)
        {
            Account other = c.World.Find(c.Arg<long>(0));
            if (other == null || !c.Account.Friends.Contains(other.Id))
            {
                c.Fail((sbyte)FriendErrorCode.NotFriend);
                return;
            }
            MyFriend friend = c.World.MyFriendOf(c.Account, other);
            c.Account.Friends.Remove(other.Id);
            other.Friends.Remove(c.Lord.Id);
            c.Account.FriendDeleteCount++;
            c.Ok(friend, c.Account.FriendDeleteCount, DateTime.UtcNow.Date.AddDays(1), DateTime.UtcNow);
        }

        static FriendGift GiftFrom(Account from, int vnum)
        {
            FriendGift gift = new FriendGift(from.Id, from.Id, vnum);
            gift.fName = from.Lord.PlayerName;
            gift.sentDate = DateTime.UtcNow;
            gift.moreInfo = new Locus.NetMessage.ObjectArrayParam(new object[] { from.Lord.LordFame });
            return gift;
        }

        /// <summary>sendGiftOPR(friend, vnum) → the friend (next gift possible in 24 hours), server time; the friend gets a gift.</summary>
        [Op("sendGiftOPR")]
        static void SendGift(Call c)
        {
            Account other = c.World.Find(c.Arg<long>(0));
            if (other == null || !c.Account.Friends.Contains(other.Id))
            {
                c.Fail((sbyte)FriendErrorCode.NotFriend);
                return;
            }
            DateTime next;
            if (c.Account.FriendSendTime.TryGetValue(other.Id, out next) && next > DateTime.UtcNow)
            {
                c.Fail((sbyte)FriendErrorCode.TooShortTerm);
                return;
            }
            c.Account.FriendSendTime[other.Id] = DateTime.UtcNow.AddHours(24);
            other.Gifts.RemoveAll(g => g.fId == c.Lord.Id);
            other.Gifts.Add(GiftFrom(c.Account, c.Arg<int>(1)));
            c.Ok(c.World.MyFriendOf(c.Account, other), DateTime.UtcNow);
        }

        /// <summary>sendGiftOPRTest(friend, vnum) (test) → the friend, server time; the friend sends the caller a gift.</summary>
        [Op("sendGiftOPRTest")]
        static void SendGiftTest(Call c)
        {
            Account other = c.World.Find(c.Arg<long>(0));
            if (other == null)
            {
                c.Fail((sbyte)FriendErrorCode.NotExist);
                return;
            }
            c.Account.Gifts.RemoveAll(g => g.fId == other.Id);
            c.Account.Gifts.Add(GiftFrom(other, c.Arg<int>(1)));
            c.Ok(c.World.MyFriendOf(c.Account, other), DateTime.UtcNow);
        }

        /// <summary>takeGiftOPR(friend) → the gift taken; it credits 10 friendship points.</summary>
        [Op("takeGiftOPR")]
        static void TakeGift(Call c)
        {
            long from = c.Arg<long>(0);
            FriendGift gift = c.Account.Gifts.FirstOrDefault(g => g.fId == from);
            if (gift == null)
            {
                c.Fail((sbyte)FriendErrorCode.NotExistGift);
                return;
            }
            c.Account.Gifts.Remove(gift);
            c.Lord.FriendShip += GiftFriendship;
            c.Ok(gift);
        }

        /// <summary>sendSearchFriendInfoOPR(name) → the player of that lord name.</summary>
        [Op("sendSearchFriendInfoOPR")]
        static void SearchFriend(Call c)
        {
            Account found = c.World.FindByName(c.Arg<string>(0) ?? string.Empty);
            if (found == null || found == c.Account)
            {
                c.Fail((sbyte)FriendErrorCode.NotExist);
                return;
            }
            c.Ok(c.World.FriendOf<ReqFriend>(found));
        }

        // ---- Guild ----

        static Guild GuildView(Call c, Guild guild)
        {
            guild.MasterName = c.World.Find(guild.MasterId) != null ? c.World.Find(guild.MasterId).Lord.PlayerName : string.Empty;
            guild.MemberCnt = guild.MemberDic.Count;
            return guild;
        }

        static Guild MemberGuild(Call c, int gId)
        {
            Guild guild = c.World.GuildOf(c.Account);
            if (guild == null || (gId != 0 && guild.GId != gId))
            {
                c.Fail((sbyte)GuildErrorCode.NotGuildMember);
                return null;
            }
            return guild;
        }

        static Guild MasterGuild(Call c, int gId)
        {
            Guild guild = MemberGuild(c, gId);
            if (guild != null && guild.MasterId != c.Lord.Id)
            {
                c.Fail((sbyte)GuildErrorCode.CantDoIt);
                return null;
            }
            return guild;
        }

        /// <summary>getMyGuildBasicInfoOPR → guild id, name, master id, join requests waiting (0, "", 0, 0 without a guild).</summary>
        [Op("getMyGuildBasicInfoOPR")]
        static void MyGuildBasic(Call c)
        {
            Guild guild = c.World.GuildOf(c.Account);
            if (guild == null)
                c.Ok(0, string.Empty, 0L, 0);
            else
                c.Ok(guild.GId, guild.GName, guild.MasterId, guild.ReqMemberDic.Count);
        }

        /// <summary>getMyGuildOPR → the caller's guild, server time, join requests waiting; NoMyGuild without one.</summary>
        [Op("getMyGuildOPR")]
        static void MyGuild(Call c)
        {
            Guild guild = c.World.GuildOf(c.Account);
            if (guild == null)
            {
                c.Fail((sbyte)GuildErrorCode.NoMyGuild);
                return;
            }
            // The member record is refreshed, keeping what it holds of today's attendance and the dinner.
            GuildUserInfo fresh = c.World.GuildUserOf(c.Account, guild);
            GuildUserInfo old;
            if (guild.MemberDic.TryGetValue(c.Lord.Id, out old))
            {
                fresh.AttendTime = old.AttendTime;
                fresh.MeetingTime = old.MeetingTime;
                fresh.AttendReward = old.AttendReward;
            }
            guild.MemberDic[c.Lord.Id] = fresh;
            c.Ok(GuildView(c, guild), DateTime.UtcNow, guild.ReqMemberDic.Count);
        }

        /// <summary>getGuildOPR(gId) → that guild, server time.</summary>
        [Op("getGuildOPR")]
        static void GetGuild(Call c)
        {
            Guild guild;
            if (!c.World.Guilds.TryGetValue(c.Arg<int>(0), out guild))
            {
                c.Fail((sbyte)GuildErrorCode.NotExist);
                return;
            }
            c.Ok(GuildView(c, guild), DateTime.UtcNow);
        }

        /// <summary>getRecommandGuildListOPR → guilds the caller could join, server time.</summary>
        [Op("getRecommandGuildListOPR")]
        static void RecommendGuilds(Call c)
        {
            c.Ok(c.World.Guilds.Values.Where(g => g.GId != c.Account.GuildId).Select(g => GuildView(c, g)).ToList(), DateTime.UtcNow);
        }

        /// <summary>addTESTUserAndGuildOPRTEST(amount) (test) → the guild list after adding amount made-up guilds, server time.</summary>
        [Op("addTESTUserAndGuildOPRTEST")]
        static void AddTestGuilds(Call c)
        {
            int amount = Math.Max(0, Math.Min(100, c.Arg<int>(0)));
            for (int i = 0; i < amount; i++)
            {
                Guild guild = new Guild("Test Guild " + (c.World.Guilds.Count + 1), 1, true, 1, 0);
                guild.GId = c.World.NextGuildId();
                c.World.Guilds[guild.GId] = guild;
            }
            RecommendGuilds(c);
        }

        /// <summary>getRequestGuildOPR → the guilds the caller asked to join, server time.</summary>
        [Op("getRequestGuildOPR")]
        static void RequestedGuilds(Call c)
        {
            c.Ok(c.World.Guilds.Values.Where(g => g.ReqMemberDic.ContainsKey(c.Lord.Id)).Select(g => GuildView(c, g)).ToList(), DateTime.UtcNow);
        }

        /// <summary>getGuildMemberOPR(gId, serial) → the members, server time, the member list's serial.</summary>
        [Op("getGuildMemberOPR")]
        static void GuildMembers(Call c)
        {
            Guild guild;
            if (!c.World.Guilds.TryGetValue(c.Arg<int>(0), out guild))
            {
                c.Fail((sbyte)GuildErrorCode.NotExist);
                return;
            }
            foreach (long id in guild.MemberDic.Keys.ToList())
            {
                Account member = c.World.Find(id);
                if (member != null)
                    guild.MemberDic[id] = c.World.GuildUserOf(member, guild);
            }
            c.Ok(guild.MemberDic.Values.ToList(), DateTime.UtcNow, guild.serialUpdateGuildMember);
        }

        /// <summary>getReqGuildMemberOPR(gId, serial) → the players asking to join, server time, the request list's serial.</summary>
        [Op("getReqGuildMemberOPR")]
        static void GuildRequests(Call c)
        {
            Guild guild;
            if (!c.World.Guilds.TryGetValue(c.Arg<int>(0), out guild))
            {
                c.Fail((sbyte)GuildErrorCode.NotExist);
                return;
            }
            c.Ok(guild.ReqMemberDic.Values.ToList(), DateTime.UtcNow, guild.serialUpdateReqGuildMember);
        }

        /// <summary>createGuildOPR(name, mark, autoJoin, joinLevel) → the new guild (caller as master), server time, gold.</summary>
        [Op("createGuildOPR")]
        static void CreateGuild(Call c)
        {
            string name = (c.Arg<string>(0) ?? string.Empty).Trim();
            if (c.Account.GuildId != 0)
            {
                c.Fail((sbyte)GuildErrorCode.AlreadyJoinOtherGuild);
                return;
            }
            if (name.Length == 0)
            {
                c.Fail((sbyte)GuildErrorCode.TooShortGuildName);
                return;
            }
            if (c.World.Guilds.Values.Any(g => string.Equals(g.GName, name, StringComparison.OrdinalIgnoreCase)))
            {
                c.Fail((sbyte)GuildErrorCode.DuplicateGuildName);
                return;
            }
            // The price the creation tab shows (CreateAllianceMenu: 20,000 gold).
            if (c.Lord.Gold < 20000)
            {
                c.Fail((sbyte)GuildErrorCode.NotEnoughGold);
                return;
            }
            c.Lord.Gold -= 20000;
            Guild guild = new Guild(name, c.Arg<short>(1), c.Arg<bool>(2), c.Arg<int>(3), c.Lord.Id);
            guild.GId = c.World.NextGuildId();
            guild.Notice = string.Empty;
            guild.Introduction = string.Empty;
            c.World.Guilds[guild.GId] = guild;
            c.World.JoinGuild(c.Account, guild);
            c.Ok(GuildView(c, guild), DateTime.UtcNow, c.Lord.Gold);
        }

        /// <summary>updateGuildNoticeOPR(gId, text) → server time; the master changes the notice.</summary>
        [Op("updateGuildNoticeOPR")]
        static void GuildNotice(Call c)
        {
            Guild guild = MasterGuild(c, c.Arg<int>(0));
            if (guild == null)
                return;
            guild.Notice = c.Arg<string>(1) ?? string.Empty;
            c.Ok(DateTime.UtcNow);
        }

        /// <summary>updateGuildIntroductionOPR(gId, text) → server time.</summary>
        [Op("updateGuildIntroductionOPR")]
        static void GuildIntroduction(Call c)
        {
            Guild guild = MasterGuild(c, c.Arg<int>(0));
            if (guild == null)
                return;
            guild.Introduction = c.Arg<string>(1) ?? string.Empty;
            c.Ok(DateTime.UtcNow);
        }

        /// <summary>updateGuildInfoOPR(gId, mark, autoJoin, joinLevel, meetingType) → server time.</summary>
        [Op("updateGuildInfoOPR")]
        static void GuildInfo(Call c)
        {
            Guild guild = MasterGuild(c, c.Arg<int>(0));
            if (guild == null)
                return;
            guild.GMark = c.Arg<short>(1);
            guild.AutoJoin = c.Arg<bool>(2);
            guild.JoinLevel = c.Arg<int>(3);
            guild.MeetingType = c.Arg<byte>(4);
            c.Ok(DateTime.UtcNow);
        }

        static void RequestJoin(Call c, Account who, Guild guild)
        {
            if (guild.AutoJoin && who.Lord.LordLevel >= guild.JoinLevel)
            {
                c.World.JoinGuild(who, guild);
                c.Ok(true, DateTime.UtcNow);
                return;
            }
            guild.ReqMemberDic[who.Id] = c.World.GuildUserOf(who, null);
            guild.serialUpdateReqGuildMember++;
            c.Ok(false, DateTime.UtcNow);
        }

        /// <summary>requestJoinGuildOPR(gId) → joined at once (an auto-join guild the lord is high enough for), server time.</summary>
        [Op("requestJoinGuildOPR")]
        static void RequestJoinGuild(Call c)
        {
            Guild guild;
            if (!c.World.Guilds.TryGetValue(c.Arg<int>(0), out guild))
            {
                c.Fail((sbyte)GuildErrorCode.NotExist);
                return;
            }
            if (c.Account.GuildId != 0)
            {
                c.Fail((sbyte)GuildErrorCode.AlreadyJoinOtherGuild);
                return;
            }
            RequestJoin(c, c.Account, guild);
        }

        /// <summary>requestJoinGuildOPRTEST(requester, gId) (test) → as requestJoinGuildOPR for another player.</summary>
        [Op("requestJoinGuildOPRTEST")]
        static void RequestJoinGuildTest(Call c)
        {
            Account who = c.World.Find(c.Arg<long>(0));
            Guild guild;
            if (who == null || !c.World.Guilds.TryGetValue(c.Arg<int>(1), out guild))
            {
                c.Fail((sbyte)GuildErrorCode.NotExist);
                return;
            }
            RequestJoin(c, who, guild);
        }

        /// <summary>cancelJoinGuildOPR(gId) → server time; the caller's request is withdrawn.</summary>
        [Op("cancelJoinGuildOPR")]
        static void CancelJoin(Call c)
        {
            Guild guild;
            if (!c.World.Guilds.TryGetValue(c.Arg<int>(0), out guild) || !guild.ReqMemberDic.Remove(c.Lord.Id))
            {
                c.Fail((sbyte)GuildErrorCode.NotReqJoin);
                return;
            }
            guild.serialUpdateReqGuildMember++;
            c.Ok(DateTime.UtcNow);
        }

        /// <summary>acceptJoinGuildOPR / rejectJoinGuildOPR (and their TEST forms)(gId, target) → true; the master takes in or turns away a request.</summary>
        [Op("acceptJoinGuildOPR", "acceptJoinGuildOPRTEST", "rejectJoinGuildOPR", "rejectJoinGuildOPRTEST")]
        static void AnswerJoin(Call c)
        {
            Guild guild;
            if (!c.World.Guilds.TryGetValue(c.Arg<int>(0), out guild))
            {
                c.Fail((sbyte)GuildErrorCode.NotExist);
                return;
            }
            if (!c.Op.EndsWith("TEST") && guild.MasterId != c.Lord.Id)
            {
                c.Fail((sbyte)GuildErrorCode.CantDoIt);
                return;
            }
            Account target = c.World.Find(c.Arg<long>(1));
            if (target == null || !guild.ReqMemberDic.ContainsKey(target.Id))
            {
                c.Fail((sbyte)GuildErrorCode.NotReqJoinForMe);
                return;
            }
            if (c.Op.StartsWith("accept"))
            {
                if (target.GuildId != 0)
                {
                    guild.ReqMemberDic.Remove(target.Id);
                    c.Fail((sbyte)GuildErrorCode.AlreadyJoinOtherGuildForMe);
                    return;
                }
                c.World.JoinGuild(target, guild);
            }
            else
            {
                guild.ReqMemberDic.Remove(target.Id);
                guild.serialUpdateReqGuildMember++;
            }
            c.Ok(true);
        }

        /// <summary>kickGuildMemberOPR(gId, target) → true; the master removes a member.</summary>
        [Op("kickGuildMemberOPR")]
        static void KickMember(Call c)
        {
            Guild guild = MasterGuild(c, c.Arg<int>(0));
            if (guild == null)
                return;
            Account target = c.World.Find(c.Arg<long>(1));
            if (target == null || target.GuildId != guild.GId || target == c.Account)
            {
                c.Fail((sbyte)GuildErrorCode.NotGuildMember);
                return;
            }
            c.World.LeaveGuild(target);
            c.Ok(true);
        }

        /// <summary>leaveGuildOPR(gId) → true; a master leaving hands the guild to the longest member, the last member leaving ends it.</summary>
        [Op("leaveGuildOPR")]
        static void LeaveGuild(Call c)
        {
            Guild guild = MemberGuild(c, c.Arg<int>(0));
            if (guild == null)
                return;
            c.World.LeaveGuild(c.Account);
            if (guild.MemberDic.Count == 0)
                c.World.Guilds.Remove(guild.GId);
            else if (guild.MasterId == c.Lord.Id)
                guild.MasterId = guild.MemberDic.Keys.First();
            c.Ok(true);
        }

        /// <summary>handOverGuildMasterOPR / changeMasterTESTOPR(gId, target) → true; the target member becomes master.</summary>
        [Op("handOverGuildMasterOPR", "changeMasterTESTOPR")]
        static void HandOver(Call c)
        {
            Guild guild;
            if (!c.World.Guilds.TryGetValue(c.Arg<int>(0), out guild))
            {
                c.Fail((sbyte)GuildErrorCode.NotExist);
                return;
            }
            long target = c.Arg<long>(1);
            if (c.Op == "handOverGuildMasterOPR" && guild.MasterId != c.Lord.Id)
            {
                c.Fail((sbyte)GuildErrorCode.CantDoIt);
                return;
            }
            if (!guild.MemberDic.ContainsKey(target))
            {
                c.Fail((sbyte)GuildErrorCode.NotGuildMember);
                return;
            }
            guild.MasterId = target;
            c.Ok(true);
        }

        /// <summary>deleteGuildOPR(gId) → true; the master ends the guild and every member leaves it.</summary>
        [Op("deleteGuildOPR")]
        static void DeleteGuild(Call c)
        {
            Guild guild = MasterGuild(c, c.Arg<int>(0));
            if (guild == null)
                return;
            foreach (long id in guild.MemberDic.Keys.ToList())
            {
                Account member = c.World.Find(id);
                if (member != null)
                    member.GuildId = 0;
            }
            c.World.Guilds.Remove(guild.GId);
            c.Ok(true);
        }

        /// <summary>getMeetingPlayerListOPR(gId) → the dinner's end time, server time, who joined it.</summary>
        [Op("getMeetingPlayerListOPR")]
        static void MeetingPlayers(Call c)
        {
            Guild guild = MemberGuild(c, c.Arg<int>(0));
            if (guild == null)
                return;
            c.Ok(guild.MeetingTime, DateTime.UtcNow, guild.MeetingPlayer);
        }

        /// <summary>openGuildMeetingOPR(gId) → the end time of a dinner opened for one hour, server time, guild points.</summary>
        [Op("openGuildMeetingOPR")]
        static void OpenMeeting(Call c)
        {
            Guild guild = MemberGuild(c, c.Arg<int>(0));
            if (guild == null)
                return;
            if (guild.MeetingTime > DateTime.UtcNow)
            {
                c.Fail((sbyte)GuildErrorCode.AlreadyInGuildMeeting);
                return;
            }
            // The price GuildDinnerPopup shows and checks: 20,000 guild points.
            if (guild.GPoint < 20000)
            {
                c.Fail((sbyte)GuildErrorCode.NotEnoughGuildPoint);
                return;
            }
            guild.GPoint -= 20000;
            guild.ClearMeetingPlayer();
            guild.MeetingTime = DateTime.UtcNow.AddHours(1);
            c.Ok(guild.MeetingTime, DateTime.UtcNow, guild.GPoint);
        }

        /// <summary>joinGuildMeetingOPR / joinGuildMeetingTESTOPR(gId, player) → end time, server time, the dish (a guildMeetingRewardList draw), who joined.</summary>
        [Op("joinGuildMeetingOPR", "joinGuildMeetingTESTOPR")]
        static void JoinMeeting(Call c)
        {
            Guild guild = MemberGuild(c, c.Arg<int>(0));
            if (guild == null)
                return;
            Account who = c.World.Find(c.Arg<long>(1)) ?? c.Account;
            if (guild.MeetingTime <= DateTime.UtcNow)
            {
                c.Fail((sbyte)GuildErrorCode.NotInGuildMeeting);
                return;
            }
            if (guild.MeetingPlayer.Any(p => p.Id == who.Id))
            {
                c.Fail((sbyte)GuildErrorCode.AlreadyJoinGuildMeeting);
                return;
            }
            guild.MeetingPlayer.Add(c.World.GuildUserDtoOf(who));
            // Guild.GetStateJoinMeeting: a member whose meeting time is the guild's has joined this dinner.
            GuildUserInfo joined;
            if (guild.MemberDic.TryGetValue(who.Id, out joined))
                joined.MeetingTime = guild.MeetingTime;
            List<JsonElement> dishes = c.Tables.Rows("guildMeetingRewardList");
            GuildReward reward = new GuildReward();
            if (dishes.Count > 0)
            {
                JsonElement dish = dishes[c.World.Rng.Next(dishes.Count)];
                int min = PlanTables.Int(dish, "Min", 1);
                reward.itemVnum = PlanTables.Int(dish, "ItemId", 9999);
                reward.itemCnt = min + c.World.Rng.Next(Math.Max(1, PlanTables.Int(dish, "Max", min) - min + 1));
            }
            else
            {
                reward.itemVnum = 9999;
                reward.itemCnt = 1000;
            }
            SvrRewardItem granted = who.Grant(reward.itemVnum, reward.itemCnt, c.World);
            if (granted.SoulStoneInfo != null)
                reward.soulStoneInfo = granted.SoulStoneInfo;
            c.Ok(guild.MeetingTime, DateTime.UtcNow, reward, guild.MeetingPlayer);
        }

        /// <summary>getAttendPlayerListOPR(gId) → today's attendance end time, server time, who attended.</summary>
        [Op("getAttendPlayerListOPR")]
        static void AttendPlayers(Call c)
        {
            Guild guild = MemberGuild(c, c.Arg<int>(0));
            if (guild == null)
                return;
            if (guild.AttendTime <= DateTime.UtcNow)
            {
                guild.ClearAttendPlayer();
                guild.AttendTime = DateTime.UtcNow.Date.AddDays(1);
                guild.AttendCount = 0;
            }
            c.Ok(guild.AttendTime, DateTime.UtcNow, guild.AttendPlayer);
        }

        /// <summary>attendGuildOPR(gId, player) → today's attendance end time, server time, who attended (the player added).</summary>
        [Op("attendGuildOPR")]
        static void Attend(Call c)
        {
            Guild guild = MemberGuild(c, c.Arg<int>(0));
            if (guild == null)
                return;
            if (guild.AttendTime <= DateTime.UtcNow)
            {
                guild.ClearAttendPlayer();
                guild.AttendTime = DateTime.UtcNow.Date.AddDays(1);
                guild.AttendCount = 0;
            }
            Account who = c.World.Find(c.Arg<long>(1)) ?? c.Account;
            if (guild.AttendPlayer.Any(p => p.Id == who.Id))
            {
                c.Fail((sbyte)GuildErrorCode.AlreadyGuildAttend);
                return;
            }
            guild.AttendPlayer.Add(c.World.GuildUserDtoOf(who));
            guild.AttendCount++;
            // Guild.GetStateAttend: a member whose attendance time is the guild's has attended today.
            GuildUserInfo attended;
            if (guild.MemberDic.TryGetValue(who.Id, out attended))
                attended.AttendTime = guild.AttendTime;
            c.Ok(guild.AttendTime, DateTime.UtcNow, guild.AttendPlayer);
        }

        /// <summary>getRewardAttendGuildOPR / getRewardAttendGuildTESTOPR(gId, player) → end time, server time, reward steps taken, the next attendance reward (guildAttendRewardElement).</summary>
        [Op("getRewardAttendGuildOPR", "getRewardAttendGuildTESTOPR")]
        static void GuildAttendReward(Call c)
        {
            Guild guild = MemberGuild(c, c.Arg<int>(0));
            if (guild == null)
                return;
            Account who = c.World.Find(c.Arg<long>(1)) ?? c.Account;
            GuildUserInfo member;
            if (!guild.MemberDic.TryGetValue(who.Id, out member))
            {
                c.Fail((sbyte)GuildErrorCode.NotGuildMember);
                return;
            }
            List<int> ids = PlanTables.IntList(c.Tables.Row("guildAttendRewardElement", 0) ?? default(JsonElement?), "ItemIDList");
            List<JsonElement> rows = c.Tables.Rows("guildAttendRewardElement");
            if (ids.Count == 0 && rows.Count > 0 && rows[0].ValueKind == JsonValueKind.Array)
                ids = rows[0].EnumerateArray().Select(e => e.ValueKind == JsonValueKind.Number ? e.GetInt32() : 9999).ToList();
            List<int> counts = rows.Count > 1 && rows[1].ValueKind == JsonValueKind.Array ? rows[1].EnumerateArray().Select(e => e.ValueKind == JsonValueKind.Number ? e.GetInt32() : 1).ToList() : new List<int>();
            int step = member.AttendReward;
            if (step >= Math.Max(1, ids.Count) || step >= guild.AttendPlayer.Count)
            {
                c.Fail((sbyte)GuildErrorCode.NotEnoughAttendReward);
                return;
            }
            GuildReward reward = new GuildReward();
            reward.itemVnum = step < ids.Count ? ids[step] : 9999;
            reward.itemCnt = step < counts.Count ? counts[step] : 1000;
            who.Grant(reward.itemVnum, reward.itemCnt, c.World);
            member.AttendReward = (byte)(step + 1);
            c.Ok(guild.AttendTime, DateTime.UtcNow, member.AttendReward, reward);
        }

        // ---- Mail ----

        /// <summary>getSyncInfoPostOPR → whether the mailbox changed since the last sync, mails in it, server time.</summary>
        [Op("getSyncInfoPostOPR")]
        static void PostSyncInfo(Call c)
        {
            c.Ok(c.Account.PostsChanged ? eSyncFlagGlobal.InfoChanged : eSyncFlagGlobal.None, c.Account.Posts.Count, DateTime.UtcNow);
        }

        /// <summary>postSyncOPR(type) → every mail, the mails deleted since the last sync, server time, AllSync.</summary>
        [Op("postSyncOPR")]
        static void PostSync(Call c)
        {
            List<long> deleted = new List<long>(c.Account.DeletedPosts);
            c.Account.DeletedPosts.Clear();
            c.Account.PostsChanged = false;
            c.Ok(c.Account.Posts, deleted, DateTime.UtcNow, eSyncReqType.AllSync);
        }

        static List<SvrRewardItem> TakeAttachments(Call c, Post post)
        {
            List<SvrRewardItem> items = post.postAttachList.Select(a => c.Grant(a.vnum, a.data0)).ToList();
            // The mail stays in the box, taken, until the player deletes it (MailMenu.GetMailBtn deletes a taken mail).
            post.bTakeAttach = true;
            return items;
        }

        /// <summary>takePostOPR(postNo) → the mail taken, the mailbox left, the items credited, server time.</summary>
        [Op("takePostOPR")]
        static void TakePost(Call c)
        {
            Post post = c.Account.Posts.FirstOrDefault(p => p.postNo == c.Arg<long>(0));
            if (post == null)
            {
                c.Fail((sbyte)PostErrorCode.NotExistPost);
                return;
            }
            if (post.bTakeAttach)
            {
                c.Fail((sbyte)PostErrorCode.AlreadyTaken);
                return;
            }
            if (post.expireTime < DateTime.UtcNow)
            {
                c.Fail((sbyte)PostErrorCode.Expired);
                return;
            }
            List<SvrRewardItem> items = TakeAttachments(c, post);
            c.Ok(post, c.Account.Posts, items, DateTime.UtcNow);
        }

        /// <summary>takeAllFriendShipPostOPR → the friendship-point mails taken, the mailbox left, one item per mail, server time.</summary>
        [Op("takeAllFriendShipPostOPR")]
        static void TakeFriendshipPosts(Call c)
        {
            List<Post> taken = c.Account.Posts.Where(p => !p.bTakeAttach && p.postAttachList.Count > 0 && p.postAttachList.All(a => a.vnum == 9989)).ToList();
            List<SvrRewardItem> items = new List<SvrRewardItem>();
            foreach (Post post in taken)
                items.AddRange(TakeAttachments(c, post));
            c.Account.Posts.RemoveAll(taken.Contains);   // taken friendship mails leave the mailbox (MailMenu counts them by formNo)
            c.Ok(taken, c.Account.Posts, items, DateTime.UtcNow);
        }

        /// <summary>deletePostOPR(postNo) → the mail deleted (only one without attachments left), the mailbox left, server time.</summary>
        [Op("deletePostOPR")]
        static void DeletePost(Call c)
        {
            Post post = c.Account.Posts.FirstOrDefault(p => p.postNo == c.Arg<long>(0));
            if (post == null)
            {
                c.Fail((sbyte)PostErrorCode.NotExistPost);
                return;
            }
            if (!post.bTakeAttach && post.postAttachList.Count > 0)
            {
                c.Fail((sbyte)PostErrorCode.HavePostAttach);
                return;
            }
            c.Account.Posts.Remove(post);
            c.Ok(post, c.Account.Posts, DateTime.UtcNow);
        }

        // ---- Arena records ----

        /// <summary>getArenaTargetOPR(type, refresh) → up to three ranked opponents (with teams and stats), server time.</summary>
        [Op("getArenaTargetOPR")]
        static void ArenaTargets(Call c)
        {
            MyArena(c);
            List<Account> others = c.World.Accounts.Where(a => a != c.Account && a.Arena != null && !a.Arena.bNotRanked && a.Arena.heroList.Count > 0).ToList();
            if (c.Arg<bool>(1))
                others = others.OrderBy(a => c.World.Rng.Next()).ToList();
            else
                others = others.OrderBy(a => a.Arena.Rank).ToList();
            c.Ok(others.Take(3).Select(a => ArenaWithStats(c, a)).ToList(), DateTime.UtcNow);
        }

        /// <summary>getMyArenaRankOPR(type) → locked (never: battles do not lock records here), rank, server time.</summary>
        [Op("getMyArenaRankOPR")]
        static void MyArenaRank(Call c)
        {
            Arena mine = MyArena(c);
            c.Ok(false, mine.Rank, DateTime.UtcNow);
        }

        /// <summary>getOtherArenaOPR(method, target, myRank) → the target's record with team stats, server time.</summary>
        [Op("getOtherArenaOPR")]
        static void OtherArena(Call c)
        {
            Account target = c.World.Find(c.Arg<long>(1));
            if (target == null || target.Arena == null)
            {
                c.Fail((sbyte)ArenaErrorCode.Expired);
                return;
            }
            c.Ok(ArenaWithStats(c, target), DateTime.UtcNow);
        }

        /// <summary>updateMyArenaHeroOPR(type, heroes by board slot) → locked (false), rank (given on first registration), server time.</summary>
        [Op("updateMyArenaHeroOPR")]
        static void UpdateArenaHeroes(Call c)
        {
            List<short> heroes = c.Arg<List<short>>(1) ?? new List<short>();
            Arena mine = MyArena(c);
            if (heroes.All(h => h == 0))
            {
                c.Fail((sbyte)ArenaErrorCode.InvalidHeroCount);
                return;
            }
            mine.heroList = new List<ArenaHero>();
            for (int i = 0; i < heroes.Count; i++)
            {
                Hero hero = c.Account.FindHero(heroes[i]);
                if (heroes[i] != 0 && hero != null)
                    mine.heroList.Add(c.World.ArenaHeroOf(c.Account, hero, (byte)i));
            }
            if (mine.bNotRanked)
            {
                mine.Rank = c.World.NextArenaRank();
                mine.bNotRanked = false;
            }
            c.Ok(false, mine.Rank, DateTime.UtcNow);
        }

        /// <summary>getArenaRankerListOPR(type) → the 50 best-ranked records with teams, server time.</summary>
        [Op("getArenaRankerListOPR")]
        static void ArenaRankers(Call c)
        {
            MyArena(c);
            c.Ok(c.World.ArenaRanking().Take(50).ToList(), DateTime.UtcNow);
        }
    }
}
