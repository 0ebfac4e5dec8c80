/*
 * Keeps a moving average of the last Frames samples, Vector3 or float, in a ring buffer with a
 * running mean. Both overloads advance the same counter, so each instance should be fed through
 * only one of them.
 */
using UnityEngine;

public class AverageFilter
{
    private int m_nFrameCntr;

    private int m_nAvgFrames = 25;
    private Vector3[] m_aPos;
    private Vector3 m_vAvg;
    private float[]   m_aVal;
    private float   m_fAvg;

    public AverageFilter( int avgFrames)
    {
        Frames = avgFrames;
    }

    /// <summary>
    /// Setting the window reallocates both buffers and resets the average. It must be at least 1,
    /// because the modulo below divides by it.
    /// </summary>
    public int Frames
    {
        get { return m_nAvgFrames; }
        set
        {
            m_nAvgFrames = value;
            m_aPos = new Vector3[ m_nAvgFrames];
            m_aVal = new float[m_nAvgFrames];
            Reset(); 
        }
    }

    public Vector3  CurValue
    {
        get { return m_vAvg; }
    }

    public Vector3 GetAverage(Vector3 pos)
    {
        if (m_nFrameCntr >= m_nAvgFrames)
        {
            // Swaps the oldest sample for the new one: a window of 3 holding 1, 2, 3 (mean 2) plus
            // the value 6 gives (6 - 1 + 6) / 3 = 11/3.
            m_vAvg = (m_vAvg * m_nAvgFrames - m_aPos[m_nFrameCntr % m_nAvgFrames] + pos) / m_nAvgFrames;
            m_aPos[m_nFrameCntr % m_nAvgFrames] = pos;
            m_nFrameCntr++;
            return m_vAvg;
        }

        // Collect init values
        m_aPos[m_nFrameCntr] = pos;
        m_nFrameCntr++;
        // During warm-up the mean covers only the samples so far: 2 then 4 give 2, then (2*1 + 4)
        // / 2 = 3.
        m_vAvg = (m_vAvg * (m_nFrameCntr - 1) + pos) / m_nFrameCntr;
        return m_vAvg;
    }

    /// <summary>
    /// The buffers are not cleared; warm-up writes each slot before the full-window branch reads
    /// it.
    /// </summary>
    public void Reset()
    {
        m_nFrameCntr = 0;
        m_vAvg = Vector3.zero;
        m_fAvg = 0;
    }

    public float GetAverage(float val)
    {
        if (m_nFrameCntr >= m_nAvgFrames)
        {
            m_fAvg = (m_fAvg * m_nAvgFrames - m_aVal[m_nFrameCntr % m_nAvgFrames] + val) / m_nAvgFrames;
            m_aVal[m_nFrameCntr % m_nAvgFrames] = val;
            m_nFrameCntr++;
            return m_fAvg;
        }

        // Collect init values
        m_aVal[m_nFrameCntr] = val;
        m_nFrameCntr++;
        m_fAvg = (m_fAvg * (m_nFrameCntr - 1) + val) / m_nFrameCntr;
        return m_fAvg;
    }
}
