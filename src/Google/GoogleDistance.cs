/*
 * Computes the great-circle distance between two latitude/longitude points with the haversine
 * formula, using a private degree-to-radian helper.
 */
namespace SOLMEREN.Google
{
    using System;
    public static class GoogleDistance
    {

        public static double distFrom(double lat1, double lng1, double lat2, double lng2)
        {
            // This is Earth's radius in miles, so dist below comes out in miles.
            double earthRadius = 3958.75;
            double dLat = toRadians(lat2 - lat1);
            double dLng = toRadians(lng2 - lng1);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                      Math.Cos(toRadians(lat1)) * Math.Cos(toRadians(lat2)) *
                      Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            double dist = earthRadius * c;

            int meterConversion = 1609;
            // Multiplying by 1609 and then by 0.000621371 scales dist by about 0.99979, so the
            // result stays in miles: 100 miles comes back as about 99.98.
            double ret = dist * meterConversion * 0.000621371;
            return ret;
        }

        private static double toRadians(double degree)
        {
            // The factor is pi/180 to ten places, so 180 degrees gives 3.14159265.
            return degree * 0.0174532925;
        }
    }
}
