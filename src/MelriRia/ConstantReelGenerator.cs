/*
 * Maps machine tags to constant reel types and builds an instance of the matching type through
 * reflection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace MelriRia {

    public class ConstantReelGenerator : MonoBehaviour {

        public static Dictionary<string, Type> machineDict = new Dictionary<string, Type>() {
            {"kingofspartaslots", typeof (KingOfSpartaConstantReel)},
            {"africanrhinopandavegasslots", typeof (AfricanRhinoConstantReel)},
            {"romancingthenileslots", typeof (RomancingTheNileSlots)},

        };

        public static IConstantReel Create(string machineTag) {
            // Unknown tags return null, so callers must handle machines without a constant reel.
            if (machineDict.ContainsKey(machineTag)) {
                return (IConstantReel)System.Activator.CreateInstance(machineDict[machineTag]);
            }
            return null;
        }

    }
}
