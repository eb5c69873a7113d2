/*
 * Contract for a banner ad controller in which callers set orientation, scale factor, screen size
 * and DzSize. They read back the banner's size, visibility, scaled height with or without
 * separator and offset percentage, and call CreateBanner.
 */
using UnityEngine;

namespace LanvaRa.Common
{
    public interface IBannerAdsController
    {
        Vector2 BannerSize { get; }

        float BannerHeightScalled { get; }

        float BannerHeightScaledWithSeparator { get; }

        float BannerOffsetPercentage { get; }

        bool BannerVisible { get; set; }

        Orientation CurrentOrientation { get; set; }

        float ScaleFactor { get; set; }

        Vector2 ScreenSize { get; set; }

        Vector2 DzSize { get; set; }

        void CreateBanner();
    }
}
