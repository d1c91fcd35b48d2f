/*
 * Settings for the connection stage that are filled in the inspector; each overridden getter
 * returns its backing list as is. extraSounds is not overridden and stays null from the base
 * class, and _requiredTextAssets is private and never assigned, so text assets are always an empty
 * list.
 */
using System.Collections.Generic;

using UnityEngine;

namespace MelriRia
{
  public class ConnectionStageSettings : AbstractStageSetting
  {
    public string Tag;

    public List<string> _extraPrefabs = new List<string>();
    public List<string> _requiredScenes = new List<string>();
    public List<string> _requiredPrefabs = new List<string>();
    public List<string> _requiredSounds = new List<string>();
    private List<string> _requiredTextAssets = new List<string>();

    public override List<string> requiredPrefabs
    {
      get { return _requiredPrefabs; }
    }

    public override List<string> requiredSounds
    {
      get { return _requiredSounds; }
    }

    public override List<string> requiredTextAssets
    {
      get { return _requiredTextAssets; }
    }

    public override List<string> extraPrefabs
    {
      get { return _extraPrefabs; }
    }

    public override List<string> requiredScenes
    {
      get { return _requiredScenes; }
    }
  }
}
