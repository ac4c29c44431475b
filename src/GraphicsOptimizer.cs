/*
 * Probes the device's video memory, system memory, screen size, core count and GPU threading in
 * Start, and rates the first three from 0 to 2, where a higher number means further below the
 * recommended value. It then lowers Unity QualitySettings to match. Start fills the fields and
 * ratings first and then calls the four tuning methods in a row, and each of those methods reads
 * them. High and Medium make the skinning, anisotropic and particle methods return early, while
 * Low forces each of those reductions; texture quality is set in every mode.
 */
using UnityEngine;

public class GraphicsOptimizer : Singleton<GraphicsOptimizer>
{
    const string d = "GraphisOptimizer ";
    /// <summary>
    /// Auto picks settings from the probed values, and High, Medium and Low force them. Start sets
    /// this back to Auto before any check runs.
    /// </summary>
    public Performance PerformanceLevel = Performance.Auto;
    /// <summary>
    /// Written only by LowCPU. RespawnManager reads it in a field initializer to cap active enemies
    /// at 8 instead of 15.
    /// </summary>
    [HideInInspector]
    public bool isLimitSkinnedMeshes = false;
    [HideInInspector]
    public int VideoMemory;
    [HideInInspector]
    public int SystemMemory;
    [HideInInspector]
    public int MaxSreenSide;
    [HideInInspector]
    public int ProcessorCores;
    [HideInInspector]
    public bool hasMutithreadedGPU;
    /// <summary>
    /// True when system memory is under half the recommended value (under 256 MB with the default
    /// 512) or the level is Low. RespawnManager reads it to choose 2 or 5 pooled copies per enemy
    /// prefab.
    /// </summary>
    [HideInInspector]
    public bool hasLowMemory = false;
    
    // Resonable values
    public int SystemMemoryRecommended = 512;
    /// <summary>
    /// These thresholds are in MB, pixels and cores. The memory ratings also compare against half
    /// of each value, with a tolerance of one thirty-second of it.
    /// </summary>
    public int VideoMemoryRecommened = 128;
    public int ScreenSizeRecommended = 1024;
    public int ProcessorCoresRecommended = 2;
    /// <summary>
    /// Ratings set by Start: 0 means at or near the recommended value, 1 around half of it, and 2
    /// well below. They feed the bound logs and the texture limit.
    /// </summary>
    int VideoMemoryLevel;
    int SystemMemoryLevel;
    int ScreenSizeLevel;

    void Start()
    {
        PerformanceLevel = Performance.Auto;
        // Query some device properties
        VideoMemory = SystemInfo.graphicsMemorySize;
        SystemMemory = SystemInfo.systemMemorySize;
        // The longer screen side, so portrait and landscape orientations rate the same.
        MaxSreenSide = Mathf.Max(Screen.width, Screen.height);
        ProcessorCores = SystemInfo.processorCount;
        hasMutithreadedGPU = SystemInfo.graphicsMultiThreaded;
        hasLowMemory = SystemMemory < SystemMemoryRecommended/2 || PerformanceLevel == Performance.Low;

        // Log
        Debug.Log(d+"Cores count "+ProcessorCores);
        // Uses integer math. With the default 512 the tolerance is 16, so 496 MB or more rates 0.
        // From 240 to 495 MB rates 1, because 256 minus the memory is then at most 16. Anything
        // lower rates 2.
        if (SystemMemoryRecommended - SystemMemory <= SystemMemoryRecommended / 32)
        {
            SystemMemoryLevel = 0;
        }
        else if (SystemMemoryRecommended / 2 - SystemMemory <= SystemMemoryRecommended / 32)
        {
            SystemMemoryLevel = 1;
        }
        else
        {
            SystemMemoryLevel = 2;
        }
        Debug.Log(d+"System memory " + SystemMemory + "MB");

        // Same scheme with 128: the tolerance is 4, so 124 MB or more rates 0, 60 to 123 MB rates
        // 1, and below 60 MB rates 2.
        if (VideoMemoryRecommened - VideoMemory <= VideoMemoryRecommened / 32)
        {
            VideoMemoryLevel = 0;
        }
        else if (VideoMemoryRecommened / 2 - VideoMemory <= VideoMemoryRecommened / 32)
        {
            VideoMemoryLevel = 1;
        }
        else
        {
            VideoMemoryLevel = 2;
        }
        Debug.Log(d+"Video memory " + VideoMemory + "MB");

        if (hasMutithreadedGPU)
        {
            Debug.Log(d+"Multithreaded GPU");
        }
        else
        {
            Debug.Log(d+"Singlethreaded GPU");
        }

        // With the default 1024, a longer side of 1024 or more rates 0, 512 to 1023 rates 1, and
        // under 512 rates 2.
        if (MaxSreenSide >= ScreenSizeRecommended)
        {
            Debug.Log(d+"Screen size greater than 1024");
            ScreenSizeLevel = 0;
        }
        else if (MaxSreenSide >= ScreenSizeRecommended/2)
        {
            Debug.Log(d+"Screen size lower than 1024");
            ScreenSizeLevel = 1;
        }
        else
        {
            Debug.Log(d+"Screen size lower than 512");
            ScreenSizeLevel = 2;
        }

        if (PerformanceLevel != Performance.Auto)
        {
            switch (PerformanceLevel)
            {
                case Performance.High:
                    Debug.Log(d + "High performance overrided");
                    break;
                case Performance.Medium:
                    Debug.Log(d + "Medium performance overrided");
                    break;
                case Performance.Low:
                    Debug.Log(d + "Low performance overrided");
                    break;
                default:break;
            }
        }
        else
        {
            // Each test allows ties, so every factor that shares the highest rating is logged; all
            // three lines print when the ratings are equal.
            if (SystemMemoryLevel >= VideoMemoryLevel && SystemMemoryLevel >= ScreenSizeLevel)
            {
                Debug.Log(d+"System memory bound");
            }
            if (VideoMemoryLevel >= SystemMemoryLevel && VideoMemoryLevel >= ScreenSizeLevel)
            {
                Debug.Log(d+"Video memory bound");
            }
            if (ScreenSizeLevel >= SystemMemoryLevel && ScreenSizeLevel >= VideoMemoryLevel)
            {
                Debug.Log(d+"Screen size bound");
            }
        }

        // Call remaining functions
        SimpleSkinning();
        ReduceTextureQuality();
        LowGPU();
        LowCPU();
    }

    /// <summary>
    /// Drops skinning to one bone per vertex in two cases: in Auto when the core count is known
    /// (above zero) but below the recommended count, or in Low. Because &amp;&amp; binds tighter
    /// than ||, Low alone is enough.
    /// </summary>
    void SimpleSkinning()
    {
        if (PerformanceLevel == Performance.High || PerformanceLevel == Performance.Medium)
        {
            return;
        }
        if (ProcessorCores > 0 && ProcessorCores < ProcessorCoresRecommended || PerformanceLevel == Performance.Low)
        {
            QualitySettings.blendWeights = BlendWeights.OneBone;
            Debug.Log(d+"Reduce Skinnig Quality");
        }
    }

    /// <summary>
    /// Auto takes the worst of the three ratings; High, Medium and Low map to 0, 1 and 2. The
    /// result becomes masterTextureLimit, where each step skips one mip level and halves texture
    /// resolution. For example, ratings 0, 2 and 1 give 2, which means quarter-size textures.
    /// </summary>
    void ReduceTextureQuality()
    {
        int quality = 0;
        if (PerformanceLevel == Performance.Auto)
        {
            quality = Mathf.Max(SystemMemoryLevel, VideoMemoryLevel, ScreenSizeLevel);
        }
        else
        {
            switch (PerformanceLevel)
            {
                case Performance.High:
                    quality = 0;
                    break;
                case Performance.Medium:
                    quality = 1;
                    break;
                case Performance.Low:
                    quality = 2;
                    break;
                default:break;
            }

        }

        switch (quality)
        {
            case 0:
                Debug.Log(d + "High texture quality level");
                break;
            case 1:
                Debug.Log(d + "Medium texture quality level");
                break;
            case 2:
                Debug.Log(d + "Low texture quality level");
                break;
            default:break;
        }

        QualitySettings.masterTextureLimit = quality;
    }

    /// <summary>
    /// Disables anisotropic filtering in Auto on a GPU without multithreaded rendering, and always
    /// in Low.
    /// </summary>
    void LowGPU()
    {
        if (PerformanceLevel == Performance.High || PerformanceLevel == Performance.Medium)
        {
            return;
        }
        if (!hasMutithreadedGPU || PerformanceLevel == Performance.Low)
        {
            Debug.Log(d+"Disable Anisotropic filtering");
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
        }
    }

    /// <summary>
    /// In Auto with fewer cores than recommended, or in Low, sets the particle raycast budget to
    /// zero and raises isLimitSkinnedMeshes; otherwise it clears the flag. High and Medium return
    /// first and leave the flag as it was.
    /// </summary>
    void LowCPU()
    {
        if (PerformanceLevel == Performance.High || PerformanceLevel == Performance.Medium)
        {
            return;
        }
        if (ProcessorCores < ProcessorCoresRecommended || PerformanceLevel == Performance.Low)
        {
            Debug.Log(d+"Disable particles collision");
            QualitySettings.particleRaycastBudget = 0;

            Debug.Log(d+"Limit skinned meshes");
            isLimitSkinnedMeshes = true;
        }
        else
        {
            isLimitSkinnedMeshes = false;
        }
    }

    public enum Performance{Auto,High,Medium,Low}
}
