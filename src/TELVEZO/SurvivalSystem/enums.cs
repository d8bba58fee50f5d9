/*
 * Defines survival-system enums for resource kinds, pressed movement keys and food types.
 */
using UnityEngine;
using System;

namespace TELVEZO
{
    namespace SurvivalSystem
	{
		/// <summary>
		/// Each resource is its own bit, and NONE is 1 rather than 0, so a zero value matches no
		/// member.
		/// </summary>
		[Flags]
		public enum ResourceType { NONE=1, GENERAL=2, WOOD=4, ROCK=8, METAL=16, CLOTH=32, FOOD=64, WATER=128 }
		public enum PressedKeyCode { SpeedUpPressed, SpeedDownPressed, ForwardPressed, BackPressed, LeftPressed, RightPressed, TurnLeftPressed, TurnRightPressed }
		public enum FoodType {Herbivore, Carnivore, Omnivore, FishLure }
	}
}
