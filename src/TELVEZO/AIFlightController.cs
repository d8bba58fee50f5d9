/*
 * Keeps an AI aircraft's FlightSystem HP at its starting value each time the object is enabled,
 * and adds points to the player's score when it dies from a player hit.
 */
using UnityEngine;
using AirStrikeKit;
namespace TELVEZO
{
	/// <summary>
	/// AI flight controller.
	/// </summary>
    public class AIFlightController : MonoBehaviour
    {


        FlightSystem _flight;

        public FlightSystem flight
        {
            get
            {
                if (!_flight)
                {
                    _flight = GetComponent<FlightSystem>();
                }

                return _flight;
            }
        }

		public int points = 50;

		int originalHealth = 100;

		void Awake()
		{
			// Unity runs Awake before the first OnEnable, so the HP set on the component is saved
			// before any reset uses it.
			originalHealth = flight.HP;
		}

        void OnDead()
        {
           

            if (flight.LatestHit != null)
            {
				if (flight.LatestHit.gameObject.GetComponent<PlayerFlightController>())
				{
					SingletonInstance<PlayerStatusManager>.Instance.score += points;


				}
            }

        
        }

		void OnEnable()
		{
			flight.HP = originalHealth;

			flight.Reset ();
		}
    }
}
