/*
 * Declares interfaces that let TELVEZO components talk without knowing each other's classes: limit
 * events for controllable objects, selectable UI buttons, lobby players, damageable objects with
 * health events, and savable containers and spawners. A second namespace adds survival interfaces
 * in which food and its source refer to each other, and burnables that are told when they enter or
 * leave fire.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace TELVEZO
{
    /// <summary>
    /// Only the limit events are declared, with no member to read or set the controlled value.
    /// </summary>
    public interface ControllableObject
	{
		event System.Action MaxLimitReached;
		event System.Action MinLimitReached;
    }

	public interface IVRTK_UIItemSelectable{
		List<Button> selectableItems { get; }
		void Select(int index);
	}

	public interface ILobbyPlayer
	{
		bool ready { get; }
		int index { get; set; }
		string playerName { get; }
		Color playerColor { get; }
        void TakeControlOf(GameObject go);
        void RemovePlayer();
	}

    /// <summary>
    /// Damage has a second overload that also takes a world position.
    /// </summary>
    public interface IDamagable{
		float maxHealth { get; }
		float currentHealth { get; }

		void Damage(float amt);
		void Damage(float amt, Vector3 pos);
		void SetHealth(float amt);
		void Kill();

		event Action OnDamaged;
		event Action OnDeath;
    }

    /// <summary>
    /// Called with the Savable that changed owner or was destroyed.
    /// </summary>
    public interface ISavableContainer{
		void ChangedOwner(Savable s);
		void DestroyedSavable(Savable s);
    }

	public interface ISpawnedObjectManager
	{
		void SpawnedObject(Savable s);
	}
}

namespace TELVEZO.SurvivalSystem {
	/// <summary>
	/// GenerateFood takes the IFoodSource, and IFoodSource.HarvestFood takes the IConsumable, so
	/// each side can reach the other.
	/// </summary>
	public interface IConsumable
    {
        GameObject consumableGameObject { get; }
        float nutritionModifier { get; }

        void GenerateFood(IFoodSource src);
        void Consume();
    }


    public interface IFoodSource
    {
        void HarvestFood(IConsumable food);
    }

	/// <summary>
	/// EnterFire and ExitFire form a pair.
	/// </summary>
	public interface IBurnable{
		void EnterFire();
		void ExitFire();
	}
}
