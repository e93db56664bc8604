// Game-server stand-in (stubs/GameServer): the shop (gold, stamina, trophies, gem-priced packages,
// summons and event boxes), the coin exchange, achievements, the guided quest, daily attendance
// and the beginner rewards. No store is behind the stand-in: the in-app purchase path (payload,
// gem and package purchases) is refused as an unpaid store would (PurchaseValidationFail).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    static partial class Ops
    {
        static List<JsonElement> ListTable(Call c, string name)
        {
            return c.Tables.Rows(name);
        }

        /// <summary>sendShopBuyGold(idx) → gems left, gold, gold buys today, main heroes; goldShopLimit[idx] gives amount gold for count gems.</summary>
        [Op("sendShopBuyGold")]
        static void BuyGold(Call c)
        {
            // The price tier is the row of today's buy count, as the client shows it (goldShopLimit[m_iGoldBuyCount5]).
            List<JsonElement> rows = ListTable(c, "goldShopLimit");
            if (rows.Count > 0 && c.Lord.GoldBuyCount5 >= rows.Count)
            {
                c.Fail(ErrorCode.NotEnoughCount);
                return;
            }
            JsonElement? row = c.Lord.GoldBuyCount5 < rows.Count ? rows[c.Lord.GoldBuyCount5] : (JsonElement?)null;
            if (!c.Account.PayGem(PlanTables.Int(row, "count", 20)))
            {
                c.Fail(ErrorCode.NotEnoughGem);
                return;
            }
            c.Lord.Gold += PlanTables.Int(row, "amount", 10000);
            c.Lord.GoldBuyCount5++;
            c.Ok(c.Lord.Gem, c.Lord.Gold, c.Lord.GoldBuyCount5, c.Lord.ShopMainHero);
        }

        /// <summary>sendShopBuyShoes(idx) → gems left, stamina, stamina buys today, main heroes; shoesShopLimit[idx] gives amount stamina for count gems.</summary>
        [Op("sendShopBuyShoes")]
        static void BuyShoes(Call c)
        {
            // The price tier is the row of today's buy count, as the client shows it (shoesShopLimit[m_iShoesBuyCount5]).
            List<JsonElement> rows = ListTable(c, "shoesShopLimit");
            if (rows.Count > 0 && c.Lord.ShoesBuyCount5 >= rows.Count)
            {
                c.Fail(ErrorCode.NotEnoughCount);
                return;
            }
            JsonElement? row = c.Lord.ShoesBuyCount5 < rows.Count ? rows[c.Lord.ShoesBuyCount5] : (JsonElement?)null;
            if (!c.Account.PayGem(PlanTables.Int(row, "count", 30)))
            {
                c.Fail(ErrorCode.NotEnoughGem);
                return;
            }
            c.Lord.BlackStone += PlanTables.Int(row, "amount", 60);
            c.Lord.ShoesBuyCount5++;
            c.Ok(c.Lord.Gem, c.Lord.BlackStone, c.Lord.ShoesBuyCount5, c.Lord.ShopMainHero);
        }

        /// <summary>
        /// sendShopBuyTrophy(box, idx) → items, trophies left, cool time, stamina-bag buys, and per idx the item-1
        /// buys (0) or the stamina (1). Paid with trophies (exchange coin 1) at the prices the shop shows, the
        /// first buy of an entry (TrophyShopFirstBuy bit idx) at its first price: idx 0 5 then free, gives 5000
        /// gold; idx 1 10, 60 stamina; idx 2 100 then 20, a hero; idx 3 100 then 20, a soul stone; idx 4 500
        /// then 100, the hero chosen in SelectHeroSummonPopup (its vnum comes as box).
        /// </summary>
        [Op("sendShopBuyTrophy")]
        static void BuyTrophy(Call c)
        {
            int idx = Math.Max(0, Math.Min(4, c.Arg<int>(1)));
            bool first = (c.Lord.TrophyShopFirstBuy & (1 << idx)) == 0;
            int price = new[] { first ? 5 : 0, 10, first ? 100 : 20, first ? 100 : 20, first ? 500 : 100 }[idx];
            SvrCoinExchange coins = c.Account.GetCoinExchange(1);
            if (coins.ExchangeCoin < price)
            {
                c.Fail(ErrorCode.NotEnoughCount);   // CoTrophy: 17 is "not enough coins"
                return;
            }
            coins.ExchangeCoin -= price;
            if (idx != 1)
                c.Lord.TrophyShopFirstBuy |= 1 << idx;
            List<SvrRewardItem> items = new List<SvrRewardItem>();
            int last;
            if (idx == 0)
            {
                items.Add(c.Grant(9999, 5000));
                c.Lord.TrophyShopItem1Count++;
                last = c.Lord.TrophyShopItem1Count;
            }
            else if (idx == 1)
            {
                c.Lord.BlackStone += 60;
                c.Lord.TrophyShoesBagCount++;
                last = c.Lord.BlackStone;
            }
            else
            {
                items.AddRange(idx == 3 ? SummonSoulStones(c, 1) : Summon(c, 1, idx == 4 ? c.Arg<int>(0) : 0));   // idx 4: the hero chosen (sent as box)
                last = 0;
            }
            c.Ok(items, coins.ExchangeCoin, 0f, c.Lord.TrophyShoesBagCount, last);
        }

        /// <summary>
        /// sendShopBuyPackage(sku, box, idx) → gems, gold, the package shop, main heroes, trophies added (0). Paid in
        /// gems at the package's price (PackagePrice); the package gives PackageGoldPerGem gold per gem.
        /// </summary>
        [Op("sendShopBuyPackage")]
        static void BuyPackage(Call c)
        {
            int box = c.Arg<int>(1);
            int idx = Math.Max(0, Math.Min(9, c.Arg<int>(2)));
            int price = PackagePrice(box, idx);
            if (!c.Account.PayGem(price))
            {
                c.Fail(ErrorCode.NotEnoughGem);
                return;
            }
            c.Lord.Gold += price * PackageGoldPerGem;
            MarkPackage(c.Lord.PackageShop, box, idx);
            c.Ok(c.Lord.Gem, c.Lord.Gold, c.Lord.PackageShop, c.Lord.ShopMainHero, 0);
        }

        /// <summary>Draws count heroes from the hero table (vnums 10000-16000), or gives the chosen one; a hero reward's Cnt is its grade.</summary>
        static List<SvrRewardItem> Summon(Call c, int count, int chosen = 0)
        {
            List<int> heroes = c.Tables.Keys("heroElementDic").Where(v => v > 10000 && v < 16000).ToList();
            List<SvrRewardItem> rewards = new List<SvrRewardItem>();
            for (int i = 0; i < count; i++)
            {
                if (heroes.Count == 0)
                {
                    rewards.Add(c.Grant(9999, 1000));
                    continue;
                }
                int heroId = heroes.Contains(chosen) ? chosen : heroes[c.World.Rng.Next(heroes.Count)];
                Hero hero = c.Account.FindHero(heroId);
                int grade = PlanTables.Int(c.Tables.Row("heroElementDic", heroId), "startGrade", 1);
                if (hero != null && hero.HeroGrade > 0)
                {
                    // A duplicate comes as the hero with its grade, as a new one does; the client pays it out as
                    // the seeds of that grade (rankEvolutionList[rank][grade].Seed), and so does the stand-in.
                    int rank = Account.RankIndex(PlanTables.Str(c.Tables.Row("heroElementDic", heroId), "heroRank", "Rank_C"));
                    List<JsonElement> ranks = ListTable(c, "rankEvolutionList");
                    JsonElement? evolution = rank < ranks.Count ? PlanTables.Child(ranks[rank], grade.ToString()) : null;
                    hero.SoulStone += PlanTables.Int(evolution, "Seed", 10 * grade);
                    rewards.Add(new SvrRewardItem(heroId, grade));
                }
                else
                {
                    c.Grant(heroId, 1);
                    rewards.Add(new SvrRewardItem(heroId, grade));
                }
            }
            return rewards;
        }

        /// <summary>
        /// sendShopBuySummon(box, idx) → what was drawn, main heroes, [gems, gold] (the friend shop: [gems, friendship]),
        /// cool time, the event shop. Prices as the shop checks them before sending: idx 0 one hero for 150 gems, 1 eleven
        /// (ten and one, the eleven books of its effect) for 1500; 2 one soul stone for 75 gems, 3 ten for 750; 4 one soul stone for 2000 gold, 5 ten for 20000 gold;
        /// 6 and 7 are the friend shop's draws, 50 friendship a hero (6 one, 7 ten).
        /// </summary>
        [Op("sendShopBuySummon")]
        static void BuySummon(Call c)
        {
            int idx = c.Arg<int>(1);
            int count = idx % 2 == 0 ? 1 : 10;
            bool friendship = idx == 6 || idx == 7;
            if (friendship)
            {
                if (c.Lord.FriendShip < 50 * count)
                {
                    c.Fail(ErrorCode.NotEnoughFriendShip);
                    return;
                }
                c.Lord.FriendShip -= 50 * count;
            }
            else if (idx == 4 || idx == 5)
            {
                if (!c.Account.PayGold(2000 * count))
                {
                    c.Fail(ErrorCode.NotEnoughGold);
                    return;
                }
            }
            else if (!c.Account.PayGem((idx <= 1 ? 150 : 75) * count))
            {
                c.Fail(ErrorCode.NotEnoughGem);
                return;
            }
            List<SvrRewardItem> rewards = idx >= 2 && idx <= 5 ? SummonSoulStones(c, count) : Summon(c, idx == 1 ? 11 : count);
            c.Ok(rewards, c.Lord.ShopMainHero, new List<int> { c.Lord.Gem, friendship ? c.Lord.FriendShip : c.Lord.Gold }, 0f, c.Lord.EventShop);
        }

        /// <summary>Draws count soul stones from the soul stone table (gold when it is empty).</summary>
        static List<SvrRewardItem> SummonSoulStones(Call c, int count)
        {
            List<int> stones = c.Tables.Keys("soulStoneElementDic");
            List<SvrRewardItem> rewards = new List<SvrRewardItem>();
            for (int i = 0; i < count; i++)
                rewards.Add(stones.Count > 0 ? c.Grant(stones[c.World.Rng.Next(stones.Count)], 1) : c.Grant(9999, 1000));
            return rewards;
        }

        /// <summary>Refills the event shop's box from boxGachaDataList (items left in the box and their counts).</summary>
        static void FillBox(Call c)
        {
            SvrEventShop shop = c.Lord.EventShop;
            shop.BoxItemId = new List<int>();
            shop.BoxItemCount = new List<int>();
            foreach (JsonElement row in ListTable(c, "boxGachaDataList"))
            {
                shop.BoxItemId.Add(PlanTables.Int(row, "ItemID", 9999));
                shop.BoxItemCount.Add(Math.Max(1, PlanTables.Int(row, "ItemProb", 1)));
            }
        }

        /// <summary>sendShopBuyEventSummon(idx) → items drawn from the event box (1 or 10), main heroes, [gems], the event shop.</summary>
        [Op("sendShopBuyEventSummon")]
        static void BuyEventSummon(Call c)
        {
            int count = c.Arg<int>(0) % 2 == 0 ? 1 : 10;
            SvrEventShop shop = c.Lord.EventShop;
            if (shop.BoxItemId == null || shop.BoxItemId.Count == 0 || shop.BoxItemCount.Sum() == 0)
                FillBox(c);
            if (!c.Account.PayGem(c.World.Start.summonGem * count))
            {
                c.Fail(ErrorCode.NotEnoughGem);
                return;
            }
            List<JsonElement> rows = ListTable(c, "boxGachaDataList");
            List<SvrRewardItem> rewards = new List<SvrRewardItem>();
            for (int n = 0; n < count && shop.BoxItemCount.Sum() > 0; n++)
            {
                int roll = c.World.Rng.Next(shop.BoxItemCount.Sum());
                int i = 0;
                while (roll >= shop.BoxItemCount[i])
                    roll -= shop.BoxItemCount[i++];
                shop.BoxItemCount[i]--;
                int amount = i < rows.Count ? PlanTables.Int(rows[i], "ItemCnt", 1) : 1;
                rewards.Add(c.Grant(shop.BoxItemId[i], amount));
            }
            shop.BonusBuyCount += count;
            c.Ok(rewards, c.Lord.ShopMainHero, new List<int> { c.Lord.Gem }, shop);
        }

        /// <summary>sendShopBoxEventReset → the event shop with a full box.</summary>
        [Op("sendShopBoxEventReset")]
        static void ResetEventBox(Call c)
        {
            FillBox(c);
            c.Ok(c.Lord.EventShop);
        }

        /// <summary>sendShopBuyResetMarathon → a new tutorial draw (one hero); the reroll is marked used.</summary>
        [Op("sendShopBuyResetMarathon")]
        static void ResetMarathon(Call c)
        {
            c.Lord.ResetMarathon = true;
            c.Ok(Summon(c, 1));
        }

        /// <summary>sendPurchaseAgeOPR(ageType) → the age type stored.</summary>
        [Op("sendPurchaseAgeOPR")]
        static void PurchaseAge(Call c)
        {
            c.Lord.AgeType = c.Arg<byte>(0);
            c.Ok(c.Lord.AgeType);
        }

        /// <summary>sendPurchaseInfoOPR → gems bought, gems held, gold bought (0: no store), gold held.</summary>
        [Op("sendPurchaseInfoOPR")]
        static void PurchaseInfo(Call c)
        {
            c.Ok(c.Account.PurchaseGem, c.Lord.Gem, 0, c.Lord.Gold);
        }

        /// <summary>getPayload, sendShopBuyGem, sendBuyPackage → refused: no store is behind the stand-in, so no purchase can be validated.</summary>
        [Op("getPayload", "sendShopBuyGem", "sendBuyPackage")]
        static void InAppPurchase(Call c)
        {
            Console.WriteLine("[game] " + c.Op + ": no store behind the stand-in, purchase refused");
            c.Fail(ErrorCode.PurchaseValidationFail);
        }

        /// <summary>
        /// sendCouponOPR(code) → the mail of a listed coupon (NewLord.json "coupons", codes in upper case as the popup
        /// types them), once per lord; an unknown code → PostErrorCode.NotExist, a used one → AlreadyTaken.
        /// </summary>
        [Op("sendCouponOPR")]
        static void Coupon(Call c)
        {
            string code = c.Arg<string>(0) ?? string.Empty;
            StartCoupon coupon = c.World.Start.coupons.FirstOrDefault(k => k.code == code);
            if (coupon == null)
                c.Fail((sbyte)PostSystem.PostErrorCode.NotExist);
            else if (!c.Account.UsedCoupons.Add(code))
                c.Fail((sbyte)PostSystem.PostErrorCode.AlreadyTaken);
            else
                c.Ok(c.World.SendPost(c.Account, coupon.title, coupon.body, coupon.sender, coupon.attach));
        }

        // ---- Coin exchange ----

        /// <summary>New offers for an exchange tab: ten (the menu's cells) items of the item table, 1-5 of each, 10 coins a unit.</summary>
        static void FillExchange(Call c, SvrCoinExchange exchange)
        {
            List<int> items = c.Tables.Keys("itemElementDic");
            exchange.Vnum = new List<int>();
            exchange.Cnt = new List<int>();
            exchange.Coin = new List<int>();
            exchange.Reward = new List<bool>();
            for (int i = 0; i < 10; i++)
            {
                int count = 1 + c.World.Rng.Next(5);
                exchange.Vnum.Add(items.Count > 0 ? items[c.World.Rng.Next(items.Count)] : 9999);
                exchange.Cnt.Add(items.Count > 0 ? count : 1000 * count);
                exchange.Coin.Add(10 * count);
                exchange.Reward.Add(false);
            }
        }

        /// <summary>sendCoinExchangeRefresh(tab) → the tab with new offers, paid with the tab's currency (coinExchangeAmountElementDic[tab], as the menu takes it).</summary>
        [Op("sendCoinExchangeRefresh")]
        static void ExchangeRefresh(Call c)
        {
            int tab = c.Arg<int>(0);
            SvrCoinExchange exchange = c.Account.GetCoinExchange(tab);
            JsonElement? amount = c.Tables.Row("coinExchangeAmountElementDic", tab);
            int price = amount != null && amount.Value.ValueKind == JsonValueKind.Number ? amount.Value.GetInt32() : 10;
            int balance = tab == 6 ? c.Lord.FriendShip : tab == 7 ? c.Lord.EventCoin : exchange.ExchangeCoin;
            if (balance < price)
            {
                c.Fail(ErrorCode.NotEnoughCount);   // the menu's "not enough coins" (17)
                return;
            }
            if (tab == 6) c.Lord.FriendShip -= price;
            else if (tab == 7) c.Lord.EventCoin -= price;
            else exchange.ExchangeCoin -= price;
            exchange.ChargeCount++;
            FillExchange(c, exchange);
            c.Ok(exchange);
        }

        /// <summary>sendBuyCoinExchange(tab, idx) → the item and the balance of the tab's currency (tabs 1-5 their coin, 6 friendship, 7 event coin).</summary>
        [Op("sendBuyCoinExchange")]
        static void ExchangeBuy(Call c)
        {
            int tab = c.Arg<int>(0);
            int idx = c.Arg<int>(1);
            SvrCoinExchange exchange = c.Account.GetCoinExchange(tab);
            if (exchange.Vnum.Count == 0)
                FillExchange(c, exchange);
            if (idx < 0 || idx >= exchange.Vnum.Count || exchange.Reward[idx])
            {
                c.Fail(ErrorCode.CoinExchangeFail);
                return;
            }
            int price = exchange.Coin[idx];
            int balance = tab == 6 ? c.Lord.FriendShip : tab == 7 ? c.Lord.EventCoin : exchange.ExchangeCoin;
            if (balance < price)
            {
                c.Fail(ErrorCode.NotEnoughCount);   // the popup's "not enough coins" (17)
                return;
            }
            balance -= price;
            if (tab == 6) c.Lord.FriendShip = balance;
            else if (tab == 7) c.Lord.EventCoin = balance;
            else exchange.ExchangeCoin = balance;
            exchange.Reward[idx] = true;
            c.Ok(c.Grant(exchange.Vnum[idx], exchange.Cnt[idx]), balance);
        }

        // ---- Achievements, quest, attendance ----

        static List<SvrRewardItem> GrantRewardData(Call c, JsonElement? rewardList)
        {
            List<SvrRewardItem> items = new List<SvrRewardItem>();
            foreach (JsonElement reward in Elements(rewardList, "rewardDataList"))
                items.Add(c.Grant(PlanTables.Int(reward, "RewardType", 9999), PlanTables.Int(reward, "RewardValue", 1)));
            return items;
        }

        /// <summary>sendAchievenemt(vnum) → the step's rewards (rewardList[step]) and lord exp, the next step, stamina, stamina time.</summary>
        [Op("sendAchievenemt")]
        static void Achievement(Call c)
        {
            int vnum = c.Arg<int>(0);
            SvrAchievement record;
            if (!c.Account.Achievements.TryGetValue(vnum, out record))
                c.Account.Achievements[vnum] = record = new SvrAchievement { Vnum = vnum };
            JsonElement? row = c.Tables.Row("achievementElementDic", vnum);
            List<JsonElement> steps = Elements(row, "rewardList");
            if (record.Reward || (steps.Count > 0 && record.Step >= steps.Count))
            {
                c.Fail(ErrorCode.AchievementFinish);
                return;
            }
            List<SvrRewardItem> items = record.Step < steps.Count ? GrantRewardData(c, steps[record.Step]) : new List<SvrRewardItem>();
            c.Account.AddLordExp(PlanTables.Int(row, "LordExp", 0), c.Tables);
            record.Step++;
            if (steps.Count > 0 && record.Step >= steps.Count)
                record.Reward = true;
            c.Lord.AchievementScore++;
            c.Ok(items, record.Step, c.Lord.BlackStone, 0f);
        }

        /// <summary>sendQuest(vnum) → the quest's rewards, the next quest step.</summary>
        [Op("sendQuest")]
        static void Quest(Call c)
        {
            int vnum = c.Arg<int>(0);
            List<SvrRewardItem> items = GrantRewardData(c, PlanTables.Child(c.Tables.Row("questElementDic", vnum), "rewardList"));
            c.Account.Quests.Remove(vnum);
            c.Lord.QuestStep = Math.Max(c.Lord.QuestStep, vnum);
            c.Ok(items, c.Lord.QuestStep);
        }

        /// <summary>sendAttendReward(day) → the day's reward (attendRewardElementDic[month].attendRewardDataList[day]), received today (true).</summary>
        [Op("sendAttendReward")]
        static void AttendReward(Call c)
        {
            if (c.Lord.AttendReward)
            {
                c.Fail(ErrorCode.NotEnoughReward);
                return;
            }
            JsonElement? month = c.Tables.Row("attendRewardElementDic", Math.Max(1, (int)c.Lord.AttendMonth));
            List<JsonElement> months = c.Tables.Rows("attendRewardElementDic");
            if (month == null && months.Count > 0)
                month = months[0];
            List<JsonElement> days = Elements(month, "attendRewardDataList");
            JsonElement? day = days.Count > 0 ? days[c.Lord.AttendCount % days.Count] : (JsonElement?)null;
            SvrRewardItem reward = c.Grant(PlanTables.Int(day, "ItemId", 9999), PlanTables.Int(day, "ItemCnt", 1000));
            c.Lord.AttendCount++;
            c.Lord.AttendReward = true;
            c.Ok(reward, c.Lord.AttendReward);
        }

        /// <summary>sendBeginnerLoginReward(day) → the day's beginner reward (beginnerLoginList[day]), received today (true).</summary>
        [Op("sendBeginnerLoginReward")]
        static void BeginnerReward(Call c)
        {
            if (c.Lord.BeginnerLoginReward)
            {
                c.Fail(ErrorCode.NotEnoughReward);
                return;
            }
            List<JsonElement> days = ListTable(c, "beginnerLoginList");
            JsonElement? day = c.Lord.BeginnerLoginCount < days.Count ? days[c.Lord.BeginnerLoginCount] : (JsonElement?)null;
            SvrRewardItem reward = c.Grant(PlanTables.Int(day, "ItemId", 9998), PlanTables.Int(day, "ItemCnt", 10));
            c.Lord.BeginnerLoginCount++;
            c.Lord.BeginnerLoginReward = true;
            c.Ok(reward, c.Lord.BeginnerLoginReward);
        }
    }
}
