/*
 * Holds one scheduled callback, either without an argument or with an object argument, together
 * with the time at which it ends. Reset clears both callbacks and the argument but leaves EndTime
 * as it was, so it needs setting again before the object is reused.
 */
using UnityEngine;
using System;

namespace TELVEZO
{ 
	public class ScheduledEvent
    {
        Action m_Callback;
        Action<object> m_CallbackArg;
        object m_Argument;
        float m_EndTime;

        public Action Callback
        {
            get { return m_Callback; }
            set { m_Callback = value; }
        }

        public Action<object> CallbackArg
        {
            get { return m_CallbackArg; }
            set { m_CallbackArg = value; }
        }

        public object Argument
        {
            get { return m_Argument; }
            set { m_Argument = value; }
        }

        public float EndTime
        {
            get { return m_EndTime; }
            set { m_EndTime = value; }
        }

        public void Reset()
        {
            m_Callback = null;
            m_CallbackArg = null;
            m_Argument = null;
		}
	}
}
