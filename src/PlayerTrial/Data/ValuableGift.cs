/*
 * Pairs a valuable of type T with a float amount.
 */
namespace BoardKings.PlayerTrial.Data
{
    public class ValuableGift<T>
    {
        public T Valuable { get; set; }
        public float Amount { get; set; }
    }
}
