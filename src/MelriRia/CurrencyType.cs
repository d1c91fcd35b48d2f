/*
 * Currency kinds; MELRIRIA_COINS is an alias with the same value as COINS.
 */
namespace MelriRia {
    public enum CurrencyType{COINS, PREMIUM_COINS, MELRIRIA_COINS = COINS}
}
