/*
 * Keeps the selectable maps of four race kinds and finds one map across all of them. Each lookup
 * builds a new combined list in speed record, circuit, slalom, championship order and returns the
 * first match, or null when no map matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The maps that can be chosen for each kind of race.
/// </summary>
[CreateAssetMenu(fileName = "Course options", menuName = "Simulator/Course options")]
public class CourseOptions : ScriptableObject
{
    public List<MapData> speedRecordData = new List<MapData>();
    public List<MapData> circuitData = new List<MapData>();
    public List<MapData> slalomData = new List<MapData>();
    public List<MapData> championshipData = new List<MapData>();

    public MapData GetMapDataByName(string uniqueName)
    {
        return GetAllMapData().Find(m => m.UniqueName == uniqueName);
    }

    public MapData GetMapDataBySceneName(string sceneName)
    {
        return GetAllMapData().Find(m => Array.IndexOf(m.SceneNames, sceneName) >= 0);
    }

    /// <summary>
    /// A map placed in two lists appears twice here, so Find returns the copy from the earlier
    /// list.
    /// </summary>
    private List<MapData> GetAllMapData()
    {
        List<MapData> maps = new List<MapData>();
        maps.AddRange(speedRecordData);
        maps.AddRange(circuitData);
        maps.AddRange(slalomData);
        maps.AddRange(championshipData);
        return maps;
    }
}
