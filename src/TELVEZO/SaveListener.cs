/*
 * Calls RecordValue when OnGameWillSave is raised; RecordValue is empty, for subclasses to
 * override.
 */
using UnityEngine;

namespace TELVEZO
{
    public class SaveListener : MonoBehaviour
    {
        protected virtual void Awake()
        {
            EventManager.RegisterEvent(GameEventType.OnGameWillSave.ToString(), RecordValue);
        }



        protected virtual void RecordValue()
        {


        }

    }
}
