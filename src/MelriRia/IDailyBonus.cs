using System;

namespace MelriRia
{
    /// <summary>
    /// Interface implemented by the daily bonus screens.
    /// It is used for refactoring purposes so that AbstractLobbyGUI
    /// can refer to the daily bonus screen by its interface instead 
    /// of its concrete class type.
    /// </summary>
    public interface IDailyBonus {
        /// <summary>
        /// The player and lobby are supplied here, separately from Show, which takes the close
        /// callback.
        /// </summary>
        void Construct(Player player, AbstractLobbyGUI lobbyGui);
        void Show(Action onClose);
    }
}
