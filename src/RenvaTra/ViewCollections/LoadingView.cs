/*
 * Loading screen view that adds nothing to the base View, passing validation straight through.
 */
using Cysatec.Core.SaveSystem;
using RenvaTra.InCommon;
using RenvaTra.Modules.GamePlayStates;
using UnityEngine;

namespace RenvaTra.ViewCollections
{
    public class LoadingView : View
    {
        protected override void OnValidation(OperationResultHandler resultHandler)
        {
            base.OnValidation(resultHandler);
        }
    }
}
