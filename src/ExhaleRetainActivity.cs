/// <summary>
/// The exhale retain phase: its messages are exhaleRetainStepDidBegin, exhaleRetainStepDidEnd and exhaleRetainStepDidProgress.
/// </summary>
public class ExhaleRetainActivity : BreathActivity {
  public ExhaleRetainActivity(string n, float d, int r) : base("exhaleRetain", n, d, r) {}
}
