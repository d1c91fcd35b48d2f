/*
 * Holds the player, machine settings and odds service for spins, and turns machine stage data into
 * side experiences.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public abstract class AbstractSpinService
    {

        protected IPlayer player;
        protected MachineSettings machineSettings;
        protected IOddsService oddService;
        protected List<ISideExperience> sideExperiences = new List<ISideExperience>();

        protected AbstractSpinService()
        {
        }

        /// <summary>
        /// machineSettings and oddService must already be assigned, since this class never sets
        /// them. Odds are polled for the machine's line count before stage data is handled.
        /// </summary>
        public void setPlayer(IPlayer player)
        {
            this.player = player;
            this.oddService.pollOdds(player, (int)machineSettings.NUMBER_OF_LINES);
            handleStageData(this.machineSettings.data.instanceStageData.stageData);
        }

        /// <summary>
        /// Null stage data is ignored. Only challenge data is handled: its manager is kept as a
        /// side experience, and its odds parser is registered with the odds service.
        /// </summary>
        protected void handleStageData(IStageData stageData)
        {
            if (null != stageData)
            {
                switch (stageData.getStageDataType())
                {
                    case eStageDataType.CHALLENGE_DATA:
                        ChallengeManager x = new ChallengeManager((ChallengeConstructorData)stageData, this.machineSettings.MACHINE_TAG, this.player);
                        sideExperiences.Add(x);
                        oddService.addSideExperienceParser(x.getSideExperinceOddsParser());
                        break;
                }
            }
        }

    }
}
