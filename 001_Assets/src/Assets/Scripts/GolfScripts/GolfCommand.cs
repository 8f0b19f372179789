// A queued golf input (GolfInput)
public class GolfCommand
{
    public InputData inputData;
    public bool checkTouchPos;

    public static GolfCommand CreateFromInputData(InputData data)
    {
        return new GolfCommand { inputData = data };
    }
}
