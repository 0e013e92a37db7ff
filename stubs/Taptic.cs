// A stand-in for the Taptic haptics plug-in (a phone's taptic engine): it writes which tap it gave.
using UnityEngine;

public static class Taptic {
    public static void Light() => Debug.Log("Taptic: Light");
    public static void Medium() => Debug.Log("Taptic: Medium");
    public static void Heavy() => Debug.Log("Taptic: Heavy");
}
