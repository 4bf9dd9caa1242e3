using UnityEngine;

public static class hasComponent {
    //a static class to help find play button in current tier after load scene
    public static bool HasComponent<T> (this GameObject flag) where T : Component {
        // True when at least one component of type T is attached.
        return flag.GetComponents <T> ().Length != 0;
    }
}
