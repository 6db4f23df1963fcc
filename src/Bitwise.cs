/*
 * Converts a level description held as SimpleJSON objects into a compact byte list and back, so
 * the two directions can be checked against each other. Both LevelToBytesList and BytesToLevel
 * walk the same key layout from GetScheme and use it only for key names and order, so the bytes
 * carry no field names. The level number takes two bytes and every other field one byte, and each
 * objective or cell writes its fields in the layout's order. Start runs one round trip on the
 * sample from GetLevel and logs the input, the byte count and the decoded result.
 */
using BlockBlast;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Bitwise : MonoBehaviour
{
    /// <summary>
    /// Builds the shared field layout; only the keys and their order are read, and the "8"/"16"
    /// values are never used by the encoder or decoder.
    /// </summary>
    private static JSONClass GetScheme()
    {
        JSONClass scheme = new JSONClass();
        scheme.Add("level", "16");
        scheme.Add("colorLimit", "8");
        scheme.Add("moves", "8");

        JSONClass objectiveScheme = new JSONClass();
        objectiveScheme.Add("main", "8");
        objectiveScheme.Add("sub", "8");
        objectiveScheme.Add("count", "8");
        // The count key comes before its array so the decoder has already read how many items
        // follow when it reaches "objectives"; the same holds for cellsCount and cells.
        scheme.Add("objectivesCount", "8");
        scheme.Add("objectives", objectiveScheme);

        JSONClass cellsScheme = new JSONClass();
        cellsScheme.Add("x", "8");
        cellsScheme.Add("y", "8");
        cellsScheme.Add("sub", "8");
        cellsScheme.Add("main", "8");
        scheme.Add("cellsCount", "8");
        scheme.Add("cells", cellsScheme);
        return scheme;
    }
    /// <summary>
    /// Sample level: two objectives of three fields and three cells of four fields, all with the
    /// same values.
    /// </summary>
    private JSONClass GetLevel()
    {
        JSONClass level = new JSONClass();
        level.Add("level", "9999");
        level.Add("colorLimit", "4");
        level.Add("moves", "30");

        JSONArray objectives = new JSONArray();
        for (int i = 0; i < 2; i++)
        {
            JSONClass objective = new JSONClass();
            objective.Add("main", "1");
            objective.Add("sub", "2");
            objective.Add("count", "30");
            objectives.Add(objective);
        }
        level.Add("objectivesCount", "2");
        level.Add("objectives", objectives);

        JSONArray cells = new JSONArray();
        for (int i = 0; i < 3; i++)
        {
            JSONClass cell = new JSONClass();
            cell.Add("x", "5");
            cell.Add("y", "5");
            cell.Add("main", "1");
            cell.Add("sub", "2");
            cells.Add(cell);
        }
        level.Add("cellsCount", "3");
        level.Add("cells", cells);
        return level;
    }
    /// <summary>
    /// For the sample this logs 24 bytes: level 2, colorLimit, moves and objectivesCount 1 each,
    /// 2×3 for objectives, 1 for cellsCount and 3×4 for cells.
    /// </summary>
    private void Start()
    {
        Debug.Log(GetLevel().ToString());
        List<byte> bytes = LevelToBytesList(GetLevel());
        Debug.Log(bytes.Count);
        JSONClass level = BytesToLevel(bytes);
        Debug.Log(level.ToString());
    }
    /// <summary>
    /// Reads bytes in layout order with a running index; too few bytes make the list indexer throw,
    /// and any bytes left after the last cell are ignored.
    /// </summary>
    private static JSONClass BytesToLevel(List<byte> bytes)
    {
        JSONClass level = new JSONClass();
        JSONClass scheme = GetScheme();
        int index = 0;
        foreach (string key in scheme.Keys)
        {
            if (key.Equals("level"))
            {
                // Low byte first: bytes 15 and 39 give 39×256+15 = 9999.
                short num = BytesToShort(bytes[index], bytes[index + 1]);
                level.Add(key, num.ToString());
                index += 2;
            }
            else if (key.Equals("objectives"))
            {
                // The item count comes from the field decoded a few bytes earlier, not from the
                // data length.
                int count = int.Parse(level["objectivesCount"].Value);
                JSONClass objectiveScheme = scheme[key].AsObject;
                JSONArray array = new JSONArray();
                for (int j = 0; j < count; j++)
                {
                    JSONClass item = new JSONClass();
                    foreach (string key1 in objectiveScheme.Keys)
                    {
                        // Every value comes back as the decimal string of one unsigned byte, in
                        // layout order rather than the input's key order.
                        item.Add(key1, bytes[index].ToString());
                        index++;
                    }
                    array.Add(item);
                }
                level.Add(key, array);
            }
            else if (key.Equals("cells"))
            {
                int count = int.Parse(level["cellsCount"].Value);
                JSONClass cellsScheme = scheme[key].AsObject;
                JSONArray array = new JSONArray();
                for (int j = 0; j < count; j++)
                {
                    JSONClass item = new JSONClass();
                    foreach (string key1 in cellsScheme.Keys)
                    {
                        item.Add(key1, bytes[index].ToString());
                        index++;
                    }
                    array.Add(item);
                }
                level.Add(key, array);
            }
            else
            {
                level.Add(key, bytes[index].ToString());
                index++;
            }
        }
        return level;
    }
    /// <summary>
    /// Looks up each field by name, so the input's key order does not matter, but any missing key
    /// or non-numeric value makes int.Parse fail.
    /// </summary>
    private static List<byte> LevelToBytesList(JSONClass level)
    {
        JSONClass scheme = GetScheme();
        List<byte> bytes = new List<byte>();
        foreach (string key in scheme.Keys)
        {
            if (key.Equals("level"))
            {
                byte b1;
                byte b2;
                // The level is cast to short, so values above 32767 wrap.
                ShortToBytes((short)int.Parse(level[key].Value), out b1, out b2);
                bytes.Add(b1);
                bytes.Add(b2);
            }
            else if (key.Equals("objectives"))
            {
                JSONClass objectiveScheme = scheme[key].AsObject;
                JSONArray array = level[key].AsArray;
                for (int i = 0; i < array.Count; i++)
                {
                    JSONClass item = array[i].AsObject;
                    foreach (string key1 in objectiveScheme.Keys)
                    {
                        // Casting to byte keeps only the low eight bits, so 300 is written as 44;
                        // the array length written here must match objectivesCount or decoding
                        // goes out of step.
                        bytes.Add((byte)int.Parse(item[key1].Value));
                    }
                }
            }
            else if (key.Equals("cells"))
            {
                JSONClass cellsScheme = scheme[key].AsObject;
                JSONArray array = level[key].AsArray;
                for (int i = 0; i < array.Count; i++)
                {
                    JSONClass item = array[i].AsObject;
                    foreach (string key1 in cellsScheme.Keys)
                    {
                        bytes.Add((byte)int.Parse(item[key1].Value));
                    }
                }
            }
            else
            {
                bytes.Add((byte)int.Parse(level[key].Value));
            }
        }
        return bytes;
    }


    /// <summary>
    /// Rebuilds a short from a low byte a and a high byte b, the reverse of ShortToBytes.
    /// </summary>
    private static short BytesToShort(short a, short b)
    {
        return (short)(((short)(b << 8)) + a);
    }
    private static void ShortToBytes(short number, out byte a, out byte b)
    {
        // 9999 is 0x270F, so b gets 0x27 (39) and a gets 0x0F (15), the low byte going first in
        // the list.
        b = (byte)(number >> 8);
        a = (byte)(number & 0xff);
    }

}
