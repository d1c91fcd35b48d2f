/*
 * Cascade styles; CASCADING and SIMPLE are aliases that equal REGULAR.
 */
using UnityEngine;

namespace MelriRia
{
    public enum CascadeType { REGULAR, BURSTING, MATCH_ANY, CASCADING = REGULAR, SIMPLE = REGULAR}
}
