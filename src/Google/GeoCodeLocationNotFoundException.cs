/*
 * Serializable exception type adding no fields or behavior beyond Exception, with the standard
 * constructor set.
 */
using System;

namespace SOLMEREN.Google {
  [Serializable]
  class GeoCodeLocationNotFoundException : Exception {
    public GeoCodeLocationNotFoundException() {
    }

    public GeoCodeLocationNotFoundException(string message) : base(message) {
    }

    public GeoCodeLocationNotFoundException(string message, Exception inner) : base(message,inner) {
    }

    /// <summary>
    /// Used when deserializing; it restores the message and inner exception through the base class.
    /// </summary>
    protected GeoCodeLocationNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info,context) {
    }
  }
}
