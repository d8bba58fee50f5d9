/*
 * Lists the NetworkManager's rooms in slots and offers quick play, room creation and refresh
 * buttons. The list is redrawn by calling OnShow, either from the refresh button or when the
 * room-list-updated event fires while the screen is active.
 */
namespace TELVEZO
{
    using UnityEngine;
    using UnityEngine.UI;
    /// <inheritdoc />
    /// <summary>
    /// Screen for listing the available rooms and joining multiplayer matches.
    /// </summary>
    public class MultiplayerPlaySelectScreen : SlotSelectScreen 
    {
        public Button quickPlayButton;
        public Button createRoomButton;
        public Button refreshButton;
        public bool startHostingImmediately;
        
        protected override void Awake()
        {
            // The base Awake runs first, so the slot views are collected and hidden before any
            // listener can redraw them.
            base.Awake();

            if (quickPlayButton)
            {
                quickPlayButton.onClick.AddListener(() =>
                    {
                        SingletonInstance<NetworkManager>.Instance.JoinRandomRoom();
                    }
                );
            }

            if (createRoomButton)
            {
                createRoomButton.onClick.AddListener(() =>
                {
                    // With startHostingImmediately off, the create button does nothing.
                    if (startHostingImmediately)
                    {
                        SingletonInstance<NetworkManager>.Instance.JoinRoom("",string.Empty);
                    }
                });
            }

            if (refreshButton)
            {
                refreshButton.onClick.AddListener(() =>
                    {
                        OnShow();
                    }
                );    
            }

           // Room updates are received from Awake onward but are ignored while the screen is
           // inactive in the hierarchy.
           EventManager.RegisterEvent(HelperEventTypes.OnRoomListUpdated,UpdatedRoomList);
        }

        void UpdatedRoomList()
        {
           if(gameObject.activeInHierarchy)
            {
                OnShow();
            }
        }
   
        protected override void DisplaySlots()
         {
            // Display the rooms
            for (int i = 0; i < SingletonInstance<NetworkManager>.Instance.rooms.Count; ++i)
             {
                 // Get the next Slot
                 var slot = (RoomSelectSlot)GetNextSlot(i);
                 // With static slots, a room index beyond the slot count gets null and is skipped;
                 // for example, 5 rooms on 3 slots show only the first 3.
                 if (slot)
                 {
                     // Setup slot
                     slot.SetData(i, this, SingletonInstance<NetworkManager>.Instance.rooms[i]);
                 }
             }
         }
     }
}
