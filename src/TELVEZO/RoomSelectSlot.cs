namespace TELVEZO
{
    /// <summary>
    /// A room in the multiplayer room list: shows its name and players; a click joins that room.
    /// </summary>
    public class RoomSelectSlot : Slot
    {
        RoomInfo room;

        protected override void Awake()
        {
            base.Awake();
            button.onClick.AddListener(() => SingletonInstance<NetworkManager>.Instance.JoinRoom(room.Name, string.Empty));
        }

        public void SetData(int index, MultiplayerPlaySelectScreen screen, RoomInfo room)
        {
            SetData(index, screen);
            this.room = room;
            SaveSlot.SetLabel(this, string.Format("{0}  {1}/{2}", room.Name, room.PlayerCount, room.MaxPlayers));
            gameObject.SetActive(true);
        }
    }
}
