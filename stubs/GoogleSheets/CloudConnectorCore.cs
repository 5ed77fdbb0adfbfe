// Stand-in for the Google-sheets connector (CloudConnectorCore, GSFUJsonHelper): GetAllTables
// answers a few frames later with every table's JSON read from the sheets folder
// (environment variable GAME_SHEETS_DIR, else "Sheets" beside the running assembly); none if it is missing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public class CloudConnectorCore : MonoBehaviour
{
    public enum QueryType
    {
        getAllTables
    }

    private const int AnswerFrames = 3;

    public static UnityEvent<QueryType, List<string>, List<string>> processedResponseCallback =
        new UnityEvent<QueryType, List<string>, List<string>>();

    public static void GetAllTables(bool runtime)
    {
        var go = new GameObject("CloudConnectorCore");
        DontDestroyOnLoad(go);
        var core = go.AddComponent<CloudConnectorCore>();
        core.StartCoroutine(core.AnswerAllTables());
    }

    private IEnumerator AnswerAllTables()
    {
        for (int i = 0; i < AnswerFrames; i++)
        {
            yield return null;
        }

        string folder = Environment.GetEnvironmentVariable("GAME_SHEETS_DIR");
        if (string.IsNullOrEmpty(folder))
        {
            folder = Path.Combine(AppContext.BaseDirectory, "Sheets");
        }
        if (!Directory.Exists(folder))
        {
            // A missing folder is a sheet that can't be reached: no answer comes.
            yield break;
        }

        var files = Directory.GetFiles(folder, "*.json");
        Array.Sort(files, StringComparer.Ordinal);
        var names = new List<string>();
        var tables = new List<string>();
        foreach (var file in files)
        {
            names.Add(Path.GetFileNameWithoutExtension(file));
            tables.Add(File.ReadAllText(file));
        }

        Destroy(gameObject);
        processedResponseCallback.Invoke(QueryType.getAllTables, names, tables);
    }
}

public static class GSFUJsonHelper
{
    public static T[] JsonArray<T>(string json)
    {
        return JsonUtility.FromJson<Wrapper<T>>("{\"array\":" + json + "}").array;
    }

    [Serializable]
    private class Wrapper<T>
    {
        public T[] array;
    }
}
