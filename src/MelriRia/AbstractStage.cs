/*
 * Base stage component whose hooks do nothing by default, so subclasses override only what they
 * need; the only state it keeps is stageData, which the setter stores and the getter returns
 * unchanged.
 */
using System;

using UnityEngine;

namespace MelriRia
{
  public abstract class AbstractStage : MonoBehaviour, IStage
  {
    protected IStageData stageData;

    public virtual void open(Action onCompletion)
    {
    }

    public virtual void close(Action onCompletion)
    {
   }

    public virtual void setStageTransitionButtonsEnabledStatus(bool isEnabled)
    {

    }

    public virtual void setPlayer(Player player)
    {
    }

    public virtual string getStageName()
    {
        // Subclasses override this to report a name; the base returns null.
        return null;
    }

    public virtual void setOpenTriggerType(StageOpenTriggerType openTriggerType)
    {

    }

    public virtual void setStageData(IStageData data)
    {
      stageData = data;
    }

    public virtual IStageData getStageData()
    {
      return stageData;
    }
  }
}
