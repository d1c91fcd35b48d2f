/*
 * Switches for forcing spin features while debugging. Each setter turns one feature on or off,
 * such as scatter, bonus, wild, jackpot or respin. The interface has no getters, so the
 * implementation decides how the flags shape later spins.
 */
using UnityEngine;

public interface IDebugSpinService {

	void setScatterDebug(bool isEnabled);
	void setBonusDebug(bool isEnabled);
	void setWildDebug(bool isEnabled);
	void setJackpotDebug(bool isEnabled);
	void setMysteryBoxDebug(bool isEnabled);
	void setSackDebug(bool isEnabled);
	void setDragonDebug(bool isEnabled);
	void setPuzzleDebug(bool isEnabled);
	void setSideBarDebug(bool isEnabled);
	void setCoinRainDebug(bool isEnabled);
	void setGenieDebug(bool isEnabled);
	void setMatchAnyGenieDebug(bool isEnabled);
	void setMatchAnyWildDebug(bool isEnabled);
	void setRespinDebug(bool isEnabled);
	void setLuckyCallDebug(bool isEnabled);
	void setSymbolOddsScatterChangeDebug(bool isEnabled);
	void setChallengeDebug(bool isEnabled);

}
