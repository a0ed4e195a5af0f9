/// <summary>
/// Values handed between scenes. An exposure of 0 keeps the camera's own.
/// </summary>
public static class TempData
{
    public static float exposureVal = 0f;
    public static float gyroSens = 1f;
}
