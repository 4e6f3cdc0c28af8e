// Stand-in for the Input System's InputActionMap: a named set of actions, enabled and disabled together.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public sealed class InputActionMap
    {
        internal InputActionMap(string name, string id)
        {
            Name = name;
            Id = id;
        }

        internal string Name { get; }
        internal string Id { get; }
        internal List<InputAction> Actions { get; } = new List<InputAction>();

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            // A null name isn't rejected here, unlike the Input System, which throws
            // ArgumentNullException.
            InputAction found = Actions.Find(action =>
                string.Equals(action.Name, actionNameOrId, StringComparison.OrdinalIgnoreCase)
                || string.Equals(action.Id, actionNameOrId, StringComparison.OrdinalIgnoreCase));
            if (found == null && throwIfNotFound)
            {
                throw new ArgumentException($"No action '{actionNameOrId}' in map '{Name}'", nameof(actionNameOrId));
            }
            return found;
        }

        public void Enable() => Actions.ForEach(action => action.Enable());

        public void Disable() => Actions.ForEach(action => action.Disable());
    }
}
