/*
 * Drop-down menu with settable callbacks for settings, contact, fan page, connect and inbox, plus
 * an inbox count.
 */
using System;

namespace MelriRia
{
    public interface IDropDownMenuGUI {
        Action onSettingsScreenOpen { get;set;}
        Action onContactScreenOpen { get;set;}
        Action onFanPageClick { get;set;}
        Action onFacebookConnectClick { get;set;}
        Action onInboxClick { get; set; }
        void setInboxCount(int inboxCount);
        bool hasOverrideSettingsButton { get; }
    }
}
