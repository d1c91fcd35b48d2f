/*
 * A solitaire card pile. Cards can be attached or detached and the top card read. The pile checks
 * whether a move is legal, places card GUIs with optional tweening, resets, and reports its pile
 * type.
 */
namespace MelriRia
{
    public interface ICardPile
    {
        void AttachCardToPile(SolitaireCard i_Card);

        SolitaireCard DetachCardFromPile(SolitaireCard i_Card);

        SolitaireCard GetTopCard();

        void Reset();

        void SetCardPosition(SolitaireCardGUI i_Card, bool isTween = false);

        bool IsLegalMove(SolitaireCard i_Card);

        eCardPileType GetPileType();

    }
}
