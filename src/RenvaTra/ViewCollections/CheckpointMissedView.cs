/*
 * A View subtype whose validation only delegates to the base View; it adds no elements or
 * behaviour of its own.
 */
using Cysatec.Core.SaveSystem;
using RenvaTra;
using RenvaTra.InCommon;
using RenvaTra.Modules.CysatecGUIs;
using RenvaTra.ProgrammableValidation;
using RenvaTra.StoryTellers;
using UnityEngine;
using UnityEngine.UI;

namespace RenvaTra.ViewCollections
{
    public class CheckpointMissedView : View
    {
        protected override void OnValidation(OperationResultHandler resultHandler)
        {
            base.OnValidation(resultHandler);
        }
    }
}
