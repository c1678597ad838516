// Stand-in for the store (billing): a purchase answers unpaid, unless a test's own call set Paid.
using System;

namespace Store
{
    public static class Purchases
    {
        public static bool Paid;

        public static void Buy(string product, Action<bool> answer)
        {
            Console.WriteLine("store " + product + (Paid ? " paid" : " unpaid"));
            answer(Paid);
        }
    }
}
