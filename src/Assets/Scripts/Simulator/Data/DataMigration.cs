/*
 * Runs migration steps for data kept in PlayerPrefs, based on the app version stored from an
 * earlier run. StartMigration reads the stored version, or "0.0.0" when there is none, and selects
 * the steps whose target version is newer. It runs those steps in ascending order, saving each
 * step's version as it completes. Finally it stores the current Application.version.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DataMigration
{
    /// <summary>
    /// PlayerPrefs key that holds the last version migrated to.
    /// </summary>
    private static string LAST_VERSION_KEY = "LAST_VERSION";

    private static List<MigrationStep> _migrationSteps = new List<MigrationStep>()
    {
        new MigrationStep()
        { 
            description = "Update static save key to use player name",
            affectsVersionUntil = "4.1.0",
            Execute = () =>
            {
                return;
            }
        }
    };

    private struct MigrationStep
    {
        // Just for debugging.
        public string description;
        /// <summary>
        /// Version this step brings data up to; the step runs when the stored version is older.
        /// </summary>
        public string affectsVersionUntil;
        public Action Execute;

        /// <summary>
        /// Saving after each step means an interrupted migration resumes at the next step.
        /// </summary>
        public void UpdateLastVersion()
        {
            PlayerPrefs.SetString(LAST_VERSION_KEY, affectsVersionUntil);
        }
    }

    public static void StartMigration()
    {
        var version = PlayerPrefs.GetString(LAST_VERSION_KEY, "0.0.0");

        var migrationSteps = GetMigrationSteps(version);
        if (migrationSteps != null && migrationSteps.Count > 0) 
        {
            PrintMigrationPlan(version, migrationSteps);
            ExecuteSteps(version, migrationSteps);
        }

        UpdateLastVersion();
    }

    private static List<MigrationStep> GetMigrationSteps(string version)
    {
        // When the stored version equals the running version, no steps are selected.
        if (version == Application.version)
        {
            return new List<MigrationStep>();
        }

        var migrationData = _migrationSteps.FindAll(s =>
        {
            // For example, a stored 4.0.0 selects the 4.1.0 step, while a stored 4.1.0 or later
            // does not.
            return CompareVersions(s.affectsVersionUntil, version) > 0;
        });

        migrationData.Sort((s1, s2) =>
        {
            // Sorted ascending, so older targets run first.
            return CompareVersions(s1.affectsVersionUntil, s2.affectsVersionUntil);
        });

        return migrationData;
    }

    private static int CompareVersions(string first, string second)
    {
        // Falls back to ordinal string comparison if either side is not a valid System.Version,
        // such as "4.1.0b"; ordinally, "10.0" sorts before "9.0".
        if (Version.TryParse(first, out Version firstVersion) && Version.TryParse(second, out Version secondVersion))
        {
            return firstVersion.CompareTo(secondVersion);
        }

        return string.Compare(first, second, StringComparison.Ordinal);
    }

    private static void PrintMigrationPlan(string currentVersion, List<MigrationStep> steps)
    {
        Debug.Log("------- Migration plan -------");
        Debug.Log($"Initial version: {currentVersion}");
        Debug.Log("Steps:");
        var stepNumber = 1;
        foreach (var step in steps)
        {
            Debug.Log($" {stepNumber}. Upgrade to version {step.affectsVersionUntil}");
            ++stepNumber;
        }
        Debug.Log("------------------------------");
    }

    private static void ExecuteSteps(string currentVersion, List<MigrationStep> steps)
    {
        Debug.Log("Starting data migration...");
        foreach (var step in steps)
        {
            step.Execute();
            step.UpdateLastVersion();

            Debug.Log($"Migrated from {currentVersion} to {step.affectsVersionUntil}");
            // Tracks the version reached so the next log line starts from it.
            currentVersion = step.affectsVersionUntil;
        }
    }

    private static void UpdateLastVersion()
    {
        // Stored even when no steps ran.
        PlayerPrefs.SetString(LAST_VERSION_KEY, Application.version);
    }
}
