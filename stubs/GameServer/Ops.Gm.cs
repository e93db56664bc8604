// Game-server stand-in (stubs/GameServer): the GM menu's cheats (they change the account as their
// names say) and the account operations: delete, account switch, device-transfer code and password.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    static partial class Ops
    {
        [Op("sendGMResetItemInvenDataOPR")]
        static void GmResetItems(Call c)
        {
            c.Lord.itemInven.Clear();
            c.Ok(true);
        }

        [Op("sendGMChangeLordLevelOPR")]
        static void GmLordLevel(Call c)
        {
            c.Lord.LordLevel = Math.Max(1, Math.Min(Const.c_iMaxLordLevel, c.Lord.LordLevel + c.Arg<int>(0)));
            c.Lord.LordExp = 0;
            c.Lord.MaxBlackStone = c.Tables.Level(1, c.Lord.LordLevel, c.Lord.MaxBlackStone);
            c.Ok(c.Lord.LordLevel);
        }

        [Op("sendGMResetAllHeroLevelOPR")]
        static void GmResetHeroLevels(Call c)
        {
            foreach (Hero hero in c.Account.Heroes.Where(h => h.HeroGrade > 0))
            {
                hero.HeroLevel = 1;
                hero.HeroExp = 0;
            }
            c.Ok(true);
        }

        [Op("sendGMResetHeroGradeOPR")]
        static void GmResetHeroGrades(Call c)
        {
            foreach (Hero hero in c.Account.Heroes.Where(h => h.HeroGrade > 0))
                hero.HeroGrade = (byte)Math.Max(1, PlanTables.Int(c.Tables.Row("heroElementDic", hero.HeroId), "startGrade", 1));
            c.Ok(true);
        }

        [Op("sendGMResetHeroUpgradeOPR")]
        static void GmResetHeroUpgrades(Call c)
        {
            foreach (Hero hero in c.Account.Heroes.Where(h => h.HeroGrade > 0))
                hero.HeroUpGrade = 1;
            c.Ok(true);
        }

        /// <summary>sendGMAddInvenItemOPR(vnum) → the amount added (10).</summary>
        [Op("sendGMAddInvenItemOPR")]
        static void GmAddItem(Call c)
        {
            int vnum = c.Arg<int>(0);
            if (c.Tables.Has("itemElementDic") && c.Tables.Row("itemElementDic", vnum) == null && c.Tables.Row("equipElementDic", vnum) == null)
            {
                c.Fail(ErrorCode.ItemComposeFail);
                return;
            }
            c.Account.AddItem(vnum, 10);
            c.Ok(10);
        }

        /// <summary>sendGMAddHeroOPR(vnum) → the hero added (start grade, level 1).</summary>
        [Op("sendGMAddHeroOPR")]
        static void GmAddHero(Call c)
        {
            int vnum = c.Arg<int>(0);
            if (c.Tables.Has("heroElementDic") && c.Tables.Row("heroElementDic", vnum) == null)
            {
                c.Fail(ErrorCode.NoHeroInfo);
                return;
            }
            Hero hero = c.Account.GetHero(vnum);
            hero.HeroGrade = (byte)Math.Max(1, PlanTables.Int(c.Tables.Row("heroElementDic", vnum), "startGrade", 1));
            hero.HeroUpGrade = 1;
            hero.HeroLevel = 1;
            c.World.GiveStartEquipment(c.Account, hero);
            c.Ok(vnum);
        }

        /// <summary>sendGMAddAvatarOPR(vnum) → the hero whose seed count went up by one.</summary>
        [Op("sendGMAddAvatarOPR")]
        static void GmAddAvatar(Call c)
        {
            int vnum = c.Arg<int>(0);
            if (c.Tables.Has("heroElementDic") && c.Tables.Row("heroElementDic", vnum) == null)
            {
                c.Fail(ErrorCode.NoHeroInfo);
                return;
            }
            c.Account.GetHero(vnum).SoulStone++;
            c.Ok(vnum);
        }

        [Op("sendGMAddSoulStoneOPR")]
        static void GmAddSoulStone(Call c)
        {
            int vnum = c.Arg<int>(0);
            if (c.Tables.Has("soulStoneElementDic") && c.Tables.Row("soulStoneElementDic", vnum) == null)
            {
                c.Fail(ErrorCode.NotEnoughSoulStone);
                return;
            }
            c.Ok(c.Account.AddSoulStone(vnum, c.Arg<int>(1), c.Tables));
        }

        [Op("sendGMResetAdventrueOPR")]
        static void GmResetAdventure(Call c)
        {
            c.Account.Adventure.Clear();
            c.Ok(0);
        }

        /// <summary>sendGMOpenAdventrueStageOPR(map, stage, star) → 0; every stage up to that one counts as cleared with star (3 below act 1201).</summary>
        [Op("sendGMOpenAdventrueStageOPR")]
        static void GmOpenStage(Call c)
        {
            int map = c.Arg<int>(0);
            int stage = c.Arg<int>(1);
            byte star = (byte)Math.Max(0, Math.Min(3, c.Arg<int>(2)));
            c.Account.Adventure.Clear();
            foreach (int key in c.Tables.Keys("adventureElementDic").OrderBy(k => k).Where(k => k <= map))
            {
                foreach (JsonElement element in Elements(c.Tables.Row("adventureElementDic", key), "stageElement"))
                {
                    int number = PlanTables.Int(element, "StageNum", 0);
                    if (key == map && number > stage)
                        break;
                    SvrAdventure record = c.Account.GetAdventure(key, number);
                    record.TotalCount = 1;
                    record.ClearCount = 1;
                    record.Star = key >= 1201 ? star : (byte)3;   // as the GM menu sets it on the client: acts below 1201 always 3
                }
            }
            c.Ok(0);
        }

        [Op("sendGMAddAutoBattleTicketOPR")]
        static void GmAutoTickets(Call c)
        {
            c.Lord.AutoBattleTicket += Math.Max(0, c.Arg<int>(0));
            c.Account.AddItem((int)eITEM_ID.GOLD_KEY, Math.Max(0, c.Arg<int>(0)));
            c.Ok(true);
        }

        [Op("sendGMAddCoinExchangeCoins")]
        static void GmCoins(Call c)
        {
            for (int type = 1; type <= 5; type++)
                c.Account.GetCoinExchange(type).ExchangeCoin += 10000;   // as GMMenu.CoAddCoins adds on its side
            c.Ok(true);
        }

        [Op("sendGMHeroStoryTicketAsOne")]
        static void GmStoryTicket(Call c)
        {
            c.Lord.HeroStoryTicket = 1;
            c.Ok(c.Lord.HeroStoryTicket);
        }

        [Op("sendGMAddFriendShip")]
        static void GmFriendship(Call c)
        {
            c.Lord.FriendShip += c.Arg<int>(0);
            c.Ok(c.Lord.FriendShip);
        }

        [Op("sendGMResetAbyssTicket")]
        static void GmAbyssTickets(Call c)
        {
            c.Lord.AbyssTicket = Math.Max(c.Lord.MaxAbyssTicket, (byte)6);
            c.Ok((int)c.Lord.AbyssTicket);
        }

        /// <summary>sendGMChangeAbyssClearStep(step, openAbyss) → the abyss clear step set.</summary>
        [Op("sendGMChangeAbyssClearStep")]
        static void GmAbyssStep(Call c)
        {
            short step = c.Arg<short>(0);
            foreach (int map in c.Tables.Keys("abyssElementDic").DefaultIfEmpty(AbyssMenu.c_iAbyssMap))
            {
                SvrAbyss abyss;
                if (!c.Account.Abyss.TryGetValue(map, out abyss))
                    c.Account.Abyss[map] = abyss = new SvrAbyss { Map = map };
                abyss.ClearStep = step;
            }
            c.Ok(step);
        }

        [Op("sendGMResetArenaChallCntReset")]
        static void GmArenaCount(Call c)
        {
            MyArena(c).PlayCount = 0;
            c.Lord.ArenaResetCnt = 0;
            c.Ok((int)c.Lord.ArenaResetCnt);
        }

        [Op("sendGMPackageCntReset")]
        static void GmPackages(Call c)
        {
            c.Lord.PackageShop = new SvrPackageShop(c.Lord.Id);
            c.Ok(c.Lord.PackageShop);
        }

        [Op("sendGMEventShopReset")]
        static void GmEventShop(Call c)
        {
            c.Lord.EventShop = new SvrEventShop();
            FillBox(c.Lord.EventShop, c.Tables);
            c.Ok(c.Lord.EventShop);
        }

        [Op("sendGMAdventureCrownRewardReset")]
        static void GmCrownRewards(Call c)
        {
            c.Lord.AdventureCrownRewardRecv1 = c.Lord.AdventureCrownRewardRecv2 = c.Lord.AdventureCrownRewardRecv3 = 0;
            c.Ok(true);
        }

        [Op("sendGMAdventureActCrownRewardReset")]
        static void GmActCrownRewards(Call c)
        {
            c.Lord.AdventureActCrownRewardRecv1 = c.Lord.AdventureActCrownRewardRecv2 = c.Lord.AdventureActCrownRewardRecv3 = 0;
            c.Ok(true);
        }

        [Op("sendGMChangeQuestStep")]
        static void GmQuestStep(Call c)
        {
            c.Lord.QuestStep = c.Arg<int>(0);
            c.Ok(c.Lord.QuestStep);
        }

        // ---- Account ----

        /// <summary>deleteAllInfo → the id of the lord deleted; the account is gone (the next login creates a lord).</summary>
        [Op("deleteAllInfo")]
        static void DeleteAccount(Call c)
        {
            long id = c.Lord.Id;
            c.World.Delete(c.Account);
            c.Account.Lord = new Lord();
            Console.WriteLine("[game] lord " + id + " deleted");
            c.Ok(id);
        }

        /// <summary>switchAccountOPR(userName, tpName, userType) → true; the account moves to the new login id (SwitchAccountAlreadyExist when that id has a lord).</summary>
        [Op("switchAccountOPR")]
        static void SwitchAccount(Call c)
        {
            string name = c.Arg<string>(0);
            if (string.IsNullOrEmpty(name))
            {
                c.Fail(ErrorCode.SwitchAccountFail);
                return;
            }
            Account existing = c.World.Find(name);
            if (existing != null && existing != c.Account && existing.Registered)
            {
                c.Fail(ErrorCode.SwitchAccountAlreadyExist);
                return;
            }
            c.World.Rekey(c.Account, name);
            c.Account.User.UserName = name;
            c.Account.User.TpName = c.Arg<string>(1) ?? string.Empty;
            c.Account.User.UserType = c.Arg<byte>(2);
            c.Ok(true);
        }

        /// <summary>sendReqUserOtpCodeOPR(boardUrl) → the transfer code of the account (made once), whether no password is set yet.</summary>
        [Op("sendReqUserOtpCodeOPR")]
        static void OtpCode(Call c)
        {
            if (string.IsNullOrEmpty(c.Account.OtpCode))
                c.Account.OtpCode = c.Lord.Id.ToString() + c.World.Rng.Next(100000, 999999).ToString();
            c.Ok(c.Account.OtpCode, string.IsNullOrEmpty(c.Account.OtpPassword));
        }

        /// <summary>sendReqUserPasswordSetOPR(password, boardUrl) → the transfer code; the password guards it (OtpErrorCode.InvaliedInput when empty).</summary>
        [Op("sendReqUserPasswordSetOPR")]
        static void OtpPassword(Call c)
        {
            string password = c.Arg<string>(0);
            if (string.IsNullOrEmpty(password))
            {
                c.Fail((sbyte)OtpErrorCode.InvaliedInput);
                return;
            }
            if (string.IsNullOrEmpty(c.Account.OtpCode))
                c.Account.OtpCode = c.Lord.Id.ToString() + c.World.Rng.Next(100000, 999999).ToString();
            c.Account.OtpPassword = password;
            c.Ok(c.Account.OtpCode);
        }
    }
}
