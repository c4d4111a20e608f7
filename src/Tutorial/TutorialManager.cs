using System;
using System.Collections.Generic;

namespace tutorial
{
    public class Singleton<T> where T : new()
    {
        static T _instance;

        public static T Get()
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Keeps the buttons that tutorials point at, by name, and passes events to the running
    /// tutorials. No tutorial is defined in this code.
    /// </summary>
    internal class TutorialManager : Singleton<TutorialManager>
    {
        Dictionary<string, UIEventListener> _buttons = new Dictionary<string, UIEventListener>();
        List<Action<TutorialEvent>> _running = new List<Action<TutorialEvent>>();

        public void RegistUIButton(UIEventListener btn, string name)
        {
            _buttons[name] = btn;
        }

        public void SendEvent(TutorialEvent e)
        {
            foreach (Action<TutorialEvent> tutorial in _running.ToArray())
            {
                tutorial(e);
            }
        }

        public int GetTutorialCount()
        {
            return _running.Count;
        }
    }

    internal class TutorialEvent
    {
    }

    /// <summary>
    /// A plain event with an id, such as the frame id that sent it.
    /// </summary>
    internal class EventDefault : TutorialEvent
    {
        public int ID;

        public EventDefault(int id)
        {
            ID = id;
        }
    }

    /// <summary>
    /// An event that points at a button.
    /// </summary>
    internal class ButtonEvent : TutorialEvent
    {
        public UIEventListener Button;

        public ButtonEvent(UIEventListener button)
        {
            Button = button;
        }
    }

    internal class HeroCanCall : ButtonEvent
    {
        public HeroCanCall(UIEventListener button) : base(button) { }
    }

    internal class HeroCanEquip : ButtonEvent
    {
        public HeroCanEquip(UIEventListener button) : base(button) { }
    }

    internal class MissionFinish : ButtonEvent
    {
        public MissionFinish(UIEventListener button) : base(button) { }
    }
}
