/*
 * Asset that holds a list of materials, created from the Simulator course-creator menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Course export settings", menuName = "Simulator/Course creator/Course export settings")]
public class MeshExportSettings : ScriptableObject
{
    public List<Material> MaterialsWithNoShadowCasting;
}
