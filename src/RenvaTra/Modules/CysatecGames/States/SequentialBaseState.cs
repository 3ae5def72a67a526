/*
 * Base for states written as a coroutine: Begin wraps the subclass Sequence in a fresh
 * ChainReaction, and each Update advances that chain.
 */
using Cysatec.DataStructures;
using RenvaTra.ChainReactions;
using System.Collections;
using UnityEngine.EventSystems;

namespace RenvaTra.Modules.CysatecGames.States
{
    public abstract class SequentialBaseState : BaseState
    {
		protected SequentialBaseState()
		{

		}

		public override void Begin()
		{
			// Recreated on every Begin with a new Sequence iterator, so beginning again starts the
			// sequence over.
			chainReaction = new ChainReaction();
			chainReaction.AddEnumerable(this.Sequence());
		}

		public override void Update()
		{
			this.chainReaction.Update();
		}

        private ChainReaction chainReaction;

        protected abstract IEnumerable Sequence();
    }
}
