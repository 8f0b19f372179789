// A queued running input (RunningBehavior)
public class RunnerCommand
{
    public InputData inputData;

    public static RunnerCommand CreateFromInputData(InputData data)
    {
        return new RunnerCommand { inputData = data };
    }
}
