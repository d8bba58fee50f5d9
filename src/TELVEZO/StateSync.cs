/*
 * Base behaviour for switching a list of GameObjects and a list of components on or off together,
 * with subclasses deciding when. ActivateObjects and DeactivateObjects walk both lists and change
 * only entries whose state differs. Each then invokes its matching UnityEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace TELVEZO
{
	public class StateSync : MonoBehaviour
	{
		public UnityEvent onActivateAction;
		public UnityEvent onDeactivateAction;

		public List<GameObject> gameObjectsToSync = new List<GameObject>();
		public List<MonoBehaviour> componentsToSync = new List<MonoBehaviour>();

		public bool includeSelf;
		protected virtual void Awake()
		{
			// The Contains check stops this object from being listed twice when it was already
			// added in the inspector.
			if (includeSelf && !gameObjectsToSync.Contains(gameObject)) {
				gameObjectsToSync.Add(gameObject);
			}
		}

		protected void ActivateObjects()
		{
			for (int i = 0; i < gameObjectsToSync.Count; i++) {
				// Destroyed entries are skipped, as in deactivation.
				if (gameObjectsToSync[i] && !gameObjectsToSync[i].activeInHierarchy) {
					gameObjectsToSync[i].SetActive(true);
				}
			}

			for (int j = 0; j < componentsToSync.Count; j++) {
				if (componentsToSync[j] && !componentsToSync[j].enabled) {
					componentsToSync[j].enabled = true;
				}
			}

			if (onActivateAction != null) {
				onActivateAction.Invoke();
			}
		}

		protected void DeactivateObjects()
		{
			for (int i = 0; i < gameObjectsToSync.Count; i++) {
				if (gameObjectsToSync[i]) {
					// activeInHierarchy is also false for objects under an inactive parent, so
					// those entries are not touched here.
					if (gameObjectsToSync[i].activeInHierarchy) {
						gameObjectsToSync[i].SetActive(false);
					}
				} else {
					// Destroyed or unassigned entries are logged and skipped.
					DebugLogger.Log("NO OBJECT TO DISABLE", string.Empty);
				}
			}

			for (int j = 0; j < componentsToSync.Count; j++) {
				if (componentsToSync[j]) {

					if (componentsToSync[j].enabled) {
						componentsToSync[j].enabled = false;
					}
				} else {
					DebugLogger.Log("NO COMPONENT TO DISABLE", string.Empty);

				}

			}

			if (onDeactivateAction != null) {
				onDeactivateAction.Invoke();
			}
		}
	}
}
