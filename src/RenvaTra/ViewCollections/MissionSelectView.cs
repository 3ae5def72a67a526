/*
 * Mission list built on the generic list view, with mission items, save records and definitions as
 * its type arguments. After the base builds the buttons and header, the scroll rect is given the
 * name of the mission selected in save data.
 */
using Cysatec.Core;
using static Cysatec.Core.MissionBriefingState;
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.InCommon;
using RenvaTra.Modules.CysatecGUIs;
using RenvaTra.StoryTellers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RenvaTra.ViewCollections
{
    public class MissionSelectView : ListView<UnlockableUIMission, MissionData, MissionDefinition>
    {

        #region View Handling
        protected override void OnValidateView(OperationResultHandler resultHandler)
        {
            base.OnValidateView(resultHandler);
        }



        public override void Initialize(SaveData data, UnlockableMasterCollection unlockableCollection, LanguageSettings lang)
        {
            base.Initialize(data, unlockableCollection, lang);
            scrollRect.Initialize(data.GetSelectedMissionName());

        }




        #endregion
    }
}
