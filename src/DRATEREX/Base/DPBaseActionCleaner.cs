using System;

namespace DRATEREX.Base
{
    /// <summary>
    /// This class is used to remove empty delegates from an delegate list
    /// The method in this class should be called before the delegates are triggered
    /// </summary>
    public class DPBaseActionCleaner
    {
        /// <summary>
        /// Use this one if there is no paremeter on the Action
        /// </summary>
        public static void CleanAction(ref Action action)
        {
            if (action != null)
            {
                Delegate[] actionList = action.GetInvocationList();
                for (int i = actionList.Length - 1; i >= 0; i--)
                {
                    if (actionList[i].Target != null && actionList[i].Target.Equals(null))//null here is class defined "null" for unity engine
                    {
                        action = (Action)Delegate.Remove(action, (Action)actionList[i]);
                    }
                }
            }
        }

        public static void CleanAction<T>(ref Action<T> action)
        {
            if (action != null)
            {
                Delegate[] actionList = action.GetInvocationList();
                for (int i = actionList.Length - 1; i >= 0; i--)
                {
                    if (actionList[i].Target != null && actionList[i].Target.Equals(null))//null here is class defined "null" for unity engine
                    {
                        action = (Action<T>)Delegate.Remove(action, (Action<T>)actionList[i]);
                    }
                }
            }
        }
    }
}
