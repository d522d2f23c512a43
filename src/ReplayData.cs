/*
 * Records a path as timed positions relative to a start time, serializes it through WanSerializer
 * as Base64, and parses it back for playback. During playback, callers read CurrentTarget and
 * TargetReachTime and call Progress as each point falls due. Restart re-anchors all times to the
 * current moment.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReplayData
{
    private class DataPoint
    {
        public readonly Vector3 pos;
        public readonly float time;

        public DataPoint(Vector3 pos, float time)
        {
            this.pos = pos;
            this.time = time;
        }
    }

    /// <summary>
    /// Version tag written first; a string whose leading int differs from it parses as invalid.
    /// </summary>
    private const int format = 3;

    public bool Valid { get; private set; }
    public int Seed { get; private set; }

    private float startTime;

    private int currentPoint;
    private float CurrentTime
    {
        get
        {
            return Time.time - startTime;
        }
    }
    public Vector3 CurrentTarget
    {
        get
        {
            // Past the last point the target is negative infinity, which callers test for to
            // detect the end.
            if (currentPoint >= points.Count) return Vector3.negativeInfinity;
            return points[currentPoint].pos;
        }
    }
    
    public float TargetReachTime
    {
        get
        {
            // One second ahead, so past the end no reach time ever counts as already passed.
            if (currentPoint >= points.Count) return Time.time + 1;
            // Stored times are offsets from the recording start, and adding the playback start
            // maps them to game time. For example, an offset of 2.5 with playback started at 10
            // gives 12.5.
            return points[currentPoint].time + startTime;
        }
    }

    private List<DataPoint> points;

    public float Score { get; set; }
    public string Name { get; set; }

    public ReplayData(int seed, string name)
    {
        Seed = seed;
        Valid = true;
        Name = name;
        Score = 0;
        Restart();
        points = new List<DataPoint>();
        currentPoint = 0;
    }

    public ReplayData(string data)
    {
        Valid = true;
        currentPoint = 0;
        Restart();
        points = new List<DataPoint>();

        var ser = new WanSerializer(data);

        // A short or malformed string reads int.MinValue here, so it also takes this path, leaving
        // Seed 0 and Name null.
        if (ser.ReadInt() != format)
        {
            Valid = false;
            return;
        }

        Seed = ser.ReadInt();
        Name = ser.ReadString();
        Score = ser.ReadFloat();

        // Each point takes 16 bytes (x, y, z, time); any shorter leftover is dropped.
        while (ser.RemainingBytes >= 16)
        {
            var x = ser.ReadFloat();
            var y = ser.ReadFloat();
            var z = ser.ReadFloat();
            var t = ser.ReadFloat();

            this.points.Add(new DataPoint(new Vector3(x, y, z), t));
        }
    }

    public void Progress()
    {
        currentPoint++;
    }

    public void Restart()
    {
        startTime = Time.time;
    }

    /// <summary>
    /// Layout is format, seed, length-prefixed name, score, then 16 bytes per point. A name "ab"
    /// with two points gives 4+4+6+4+32 = 50 bytes before Base64.
    /// </summary>
    public override string ToString()
    {
        var ser = new WanSerializer();
        ser.WriteInt(format);
        ser.WriteInt(Seed);
        ser.WriteString(Name);
        ser.WriteFloat(Score);


        foreach (var point in points)
        {
            ser.WriteFloat(point.pos.x);
            ser.WriteFloat(point.pos.y);
            ser.WriteFloat(point.pos.z);
            ser.WriteFloat(point.time);
        }
        
        return ser.ToString();
    }

    public void AddPos(Vector3 pos)
    {
        // Recording stops silently at 512 points.
        if (points.Count >= 512) return;
        points.Add(new DataPoint(pos, CurrentTime));
    }
}
