using System;
using System.Collections.Generic;
using RenvaTra.InCommon;
using UnityEngine;

namespace RenvaTra.ProgrammableValidation
{
	/// <summary>
	/// A MonoBehaviour that looks up its elements and checks itself once, at run time,
	/// before it is first used: on Awake, or earlier when its SceneRoot validates the
	/// hierarchy (inactive objects included). Failures go to the handler given to Validate,
	/// or to the log.
	///
	/// Paths for GetElement/GetElements:
	///   (none)   this object
	///   "*/"     this object and its descendants
	///   "*/Name" the first descendant named Name (depth first, inactive ones included)
	///   "*/A/B"  the first descendant named A, then its path B below it
	///   "/A/B"   the path A/B below this object
	///   "Name"   the child (path) Name below this object
	/// </summary>
	public abstract class PVMonoBehaviour : MonoBehaviour, IProgrammableValidatable
	{
		private const string DEEP_PREFIX = "*/";

		[NonSerialized]
		private bool hasBeenValidated;

		[NonSerialized]
		private OperationResultHandler resultHandler;

		protected virtual void Awake()
		{
			Validate(null);
		}

		/// <summary>
		/// Runs OnValidation the first time it is called; later calls do nothing.
		/// A null handler logs the failures.
		/// </summary>
		public void Validate(OperationResultHandler pHandler)
		{
			if (hasBeenValidated)
			{
				return;
			}
			hasBeenValidated = true;

			OperationResultHandler previous = resultHandler;
			resultHandler = pHandler;
			try
			{
				OnValidation(pHandler ?? new OperationResultHandler(LogResult));
			}
			finally
			{
				resultHandler = previous;
			}
		}

		protected virtual void OnValidation(OperationResultHandler pHandler)
		{
		}

		protected T GetElement<T>()
		{
			return GetElement<T>(null);
		}

		protected T GetElement<T>(string pPath)
		{
			Transform target = FindTransform(pPath);
			if (target == null)
			{
				Report(new GameObjectDoesNotExist(pPath, this));
				return default(T);
			}

			if (pPath != null && pPath == DEEP_PREFIX)
			{
				T[] found = target.GetComponentsInChildren<T>(true);
				if (found.Length > 0)
				{
					return found[0];
				}
			}
			else
			{
				T component = target.GetComponent<T>();
				if (component != null)
				{
					return component;
				}
			}

			Report(new ComponentDoesNotExist(target, typeof(T)));
			return default(T);
		}

		protected IEnumerable<T> GetElements<T>(string pPath)
		{
			Transform target = FindTransform(pPath);
			if (target == null)
			{
				Report(new GameObjectDoesNotExist(pPath, this));
				return new T[0];
			}

			if (pPath != null && pPath == DEEP_PREFIX)
			{
				return target.GetComponentsInChildren<T>(true);
			}
			return target.GetComponents<T>();
		}

		protected bool AssertNotNull<T>(T pObject, string pName) where T : UnityEngine.Object
		{
			if (pObject == null)
			{
				Report(new OperationResultMessage
				{
					success = false,
					message = string.Format("{0} on {1} is null", pName, transform.FullName()),
					source = this
				});
				return false;
			}
			return true;
		}

		protected bool AssertTrue(bool pCondition, string pMessage)
		{
			if (!pCondition)
			{
				Report(new OperationResultMessage
				{
					success = false,
					message = string.Format("{0} ({1})", pMessage, transform.FullName()),
					source = this
				});
			}
			return pCondition;
		}

		protected bool AssertCount(int pExpected, int pActual, string pName)
		{
			if (pExpected != pActual)
			{
				Report(new OperationResultMessage
				{
					success = false,
					message = string.Format("{0} is {1}, expected {2} ({3})", pName, pActual, pExpected, transform.FullName()),
					source = this
				});
				return false;
			}
			return true;
		}

		private Transform FindTransform(string pPath)
		{
			if (string.IsNullOrEmpty(pPath) || pPath == DEEP_PREFIX)
			{
				return transform;
			}

			if (pPath.StartsWith(DEEP_PREFIX))
			{
				string rest = pPath.Substring(DEEP_PREFIX.Length);
				int slash = rest.IndexOf('/');
				string name = slash < 0 ? rest : rest.Substring(0, slash);
				Transform found = FindDeep(transform, name);
				if (found == null || slash < 0)
				{
					return found;
				}
				return FindPath(found, rest.Substring(slash + 1));
			}

			return FindPath(transform, pPath.TrimStart('/'));
		}

		private static Transform FindDeep(Transform pParent, string pName)
		{
			for (int i = 0; i < pParent.childCount; i++)
			{
				Transform child = pParent.GetChild(i);
				if (child.name == pName)
				{
					return child;
				}
				Transform found = FindDeep(child, pName);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		private static Transform FindPath(Transform pParent, string pPath)
		{
			Transform current = pParent;
			string[] names = pPath.Split('/');
			for (int i = 0; i < names.Length && current != null; i++)
			{
				if (names[i].Length == 0)
				{
					continue;
				}
				Transform next = null;
				for (int c = 0; c < current.childCount; c++)
				{
					Transform child = current.GetChild(c);
					if (child.name == names[i])
					{
						next = child;
						break;
					}
				}
				current = next;
			}
			return current;
		}

		private void Report(OperationResultMessage pMessage)
		{
			if (resultHandler != null)
			{
				resultHandler(pMessage);
			}
			else
			{
				LogResult(pMessage);
			}
		}

		private static void LogResult(OperationResultMessage pMessage)
		{
			if (pMessage != null && !pMessage.success)
			{
				Debug.LogError(pMessage.message, pMessage.source);
			}
		}
	}
}
