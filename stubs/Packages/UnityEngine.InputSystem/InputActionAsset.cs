// Stand-in for the Input System's InputActionAsset: action maps read from the JSON of an .inputactions asset.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> _maps = new List<InputActionMap>();

        /// <summary>Reads the asset's JSON: "maps", each with "actions" (name, id, type) and "bindings"
        /// (name, path, action, isComposite, isPartOfComposite), composite parts following their composite.</summary>
        public static InputActionAsset FromJson(string json)
        {
            var asset = new InputActionAsset();
            using JsonDocument document = JsonDocument.Parse(json);
            JsonElement root = document.RootElement;
            asset.name = Text(root, "name");
            if (!root.TryGetProperty("maps", out JsonElement maps))
            {
                return asset;
            }
            foreach (JsonElement mapJson in maps.EnumerateArray())
            {
                var map = new InputActionMap(Text(mapJson, "name"), Text(mapJson, "id"));
                asset._maps.Add(map);
                if (mapJson.TryGetProperty("actions", out JsonElement actions))
                {
                    foreach (JsonElement actionJson in actions.EnumerateArray())
                    {
                        map.Actions.Add(new InputAction(Text(actionJson, "name"), Text(actionJson, "id"), Text(actionJson, "type")));
                    }
                }
                if (!mapJson.TryGetProperty("bindings", out JsonElement bindings))
                {
                    continue;
                }
                foreach (JsonElement bindingJson in bindings.EnumerateArray())
                {
                    var binding = new InputBinding
                    {
                        name = Text(bindingJson, "name"),
                        path = Text(bindingJson, "path"),
                        action = Text(bindingJson, "action"),
                        isComposite = Flag(bindingJson, "isComposite"),
                        isPartOfComposite = Flag(bindingJson, "isPartOfComposite")
                    };
                    // A binding whose action names no action of its map is dropped here. In the
                    // Input System, the map keeps such a binding in its bindings list, unresolved.
                    map.FindAction(binding.action)?.Bindings.Add(binding);
                }
            }
            return asset;
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            InputActionMap found = _maps.Find(map =>
                string.Equals(map.Name, nameOrId, StringComparison.OrdinalIgnoreCase)
                || string.Equals(map.Id, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (found == null && throwIfNotFound)
            {
                throw new ArgumentException($"No action map '{nameOrId}' in asset '{name}'", nameof(nameOrId));
            }
            return found;
        }

        private static string Text(JsonElement element, string property) =>
            element.TryGetProperty(property, out JsonElement value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;

        private static bool Flag(JsonElement element, string property) =>
            element.TryGetProperty(property, out JsonElement value) && value.ValueKind == JsonValueKind.True;
    }
}
