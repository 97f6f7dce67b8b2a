/*
 * A card deck service bound to another deck through Initialize and unbound by Deinitialize.
 */
namespace BoardKings.Cards.Deck
{
    public interface IBKCardDeckService : IBKCardDeck
    {
        void Initialize(IBKCardDeck cardDeck);
        void Deinitialize();
    }
}
