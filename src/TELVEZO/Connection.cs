using System;
using UnityEngine;

namespace TELVEZO
{
    public class Connection : MonoBehaviour
    {
        [HideInInspector] 
        public NetworkState state;

        public event Action<int, string> OnRoomEvent;
        private bool _isInRoom;
        /// <summary>
        /// This is true only after a join method and false again after LeaveRoom or Disconnect.
        /// </summary>
        public virtual bool isInRoom
        {
            get { return _isInRoom; }
        }

        /// <summary>
        /// This is always false in this class.
        /// </summary>
        public virtual bool isServer
        {
            get { return false; }
        }

        public virtual void Connect()
        {
            state = NetworkState.IN_LOBBY;
        }

        /// <summary>
        /// roomName and password are ignored, and the join always succeeds.
        /// </summary>
        public virtual void JoinRoom(string roomName, string password)
        {
            state = NetworkState.ROOM_JOINED;
            _isInRoom = true;
        }

        public virtual void JoinRandomRoom()
        {
            state = NetworkState.ROOM_JOINED;
            _isInRoom = true;
        }

        public virtual void CloseRoom()
        {
        }

        public virtual void OpenRoom()
        {
        }

        /// <summary>
        /// This does nothing, so sending never raises OnRoomEvent.
        /// </summary>
        public virtual void SendRoomEvent(int code, string data)
        {
        }

        /// <summary>
        /// This is not virtual. It passes a received event to every OnRoomEvent subscriber and does
        /// nothing when there are none.
        /// </summary>
        public void RoomEventReceived(int code, string data)
        {
            if (OnRoomEvent != null)
            {
                OnRoomEvent(code, data);
            }
        }

        public virtual void LeaveRoom()
        {
            state = NetworkState.LEFT_ROOM;
            _isInRoom = false;
        }

        public virtual void Disconnect()
        {
            state = NetworkState.INITIALIZING;
            _isInRoom = false;
        }

        public virtual void SetRoomOptions(string s)
        {
        }

        /// <summary>
        /// SetRoomOptions stores nothing, so this returns an empty string whatever was set.
        /// </summary>
        public virtual string GetRoomOptions()
        {
            return string.Empty;
        }

        public virtual GameObject InstantiateObject(GameObject prefab)
        {
            return Instantiate(prefab);
        }

        public virtual GameObject InstantiateObject(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            return Instantiate(prefab, pos, rot);
        }

        
        public virtual GameObject InstantiateObject(string go, Vector3 pos, Quaternion rot, byte group = 0)
        {
            // The prefab is loaded by path from a Resources folder. group and data are not used
            // here.
            return Instantiate(Resources.Load<GameObject>(go), pos, rot);
        }

        /// <summary>
        /// This behaves the same as the path-based InstantiateObject.
        /// </summary>
        public virtual GameObject InstantiateSceneObject(string go, Vector3 pos, Quaternion rot, byte group = 0, object[] data = null)
        {
            return Instantiate(Resources.Load<GameObject>(go), pos, rot);
        }
    }
}
