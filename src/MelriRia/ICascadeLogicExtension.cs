/*
 * Lets a machine decide whether a cascading result should cascade and which grid positions
 * cascade.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public interface ICascadeLogicExtension
    {
        bool shouldCascade(CascadingSpinResult results);

        List<Vector2> getCascadeSymbolsToCascade(ResultSymbolData[][] resultSet);
    }
}
