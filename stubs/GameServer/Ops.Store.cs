// Game-server stand-in (stubs/GameServer): the gem-priced packages of the shop (their prices and
// what a purchase marks in the package shop) and the friendship mails that friends' gifts become
// (PostMgr's friendship posts, taken all at once by takeAllFriendShipPostOPR).
using System;
using System.Collections.Generic;
using System.Linq;
using PostSystem;

namespace GameServer
{
    static partial class Ops
    {
        /// <summary>Gold a package gives per gem paid (the stand-in's made-up content of every package).</summary>
        const int PackageGoldPerGem = 100;

        /// <summary>
        /// Gem price of a package as the shop's buy confirmation shows it (OtherResultItem): box 0 the special
        /// packages by idx (start, level, growth, seed, growth 1st, growth 2nd), box 1 the listed packages by idx % 5.
        /// </summary>
        static int PackagePrice(int box, int idx)
        {
            return box == 0 ? new[] { 500, 1800, 100, 350, 1800, 2500 }[Math.Min(idx, 5)] : new[] { 50, 150, 300, 500, 1000 }[idx % 5];
        }

        /// <summary>Marks a package bought in the package shop, in the field the shop's cell reads for it.</summary>
        static void MarkPackage(SvrPackageShop shop, int box, int idx)
        {
            if (box != 0)
            {
                if (shop.PackageBuyCount == null || shop.PackageBuyCount.Count < 10)
                    shop.PackageBuyCount = Enumerable.Repeat(0, 10).ToList();
                shop.PackageBuyCount[idx]++;
                return;
            }
            switch (idx)
            {
                case 0: shop.StartPackBuy = true; break;
                case 1: shop.LevelPackBuyStep++; break;
                case 2: shop.GrowthPackBuyCount++; break;
                case 3: shop.SeedPackDay = 7; shop.SeedPackBuyCount = 0; break;
                case 4: shop.Growth1thPackBuy = true; break;
                default: shop.Growth2thPackBuy = true; break;
            }
        }

        /// <summary>
        /// A friend's gift of friendship points as a friendship mail (formNo SYSTEM_MAIL_TYPE.FRIENDSHIP, friendship
        /// vnum 9989) in the receiver's mailbox.
        /// </summary>
        static Post SendFriendshipPost(World world, Account to, Account from)
        {
            string name = from.Lord.PlayerName;
            return world.SendPost(to, "Friendship points", name + " sends friendship points.", name,
                new List<List<int>> { new List<int> { 9989, GiftFriendship } }, (int)SYSTEM_MAIL_TYPE.FRIENDSHIP);
        }
    }
}
