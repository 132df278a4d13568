/// <summary>
/// The inhale phase: its messages are inhaleStepDidBegin, inhaleStepDidEnd and inhaleStepDidProgress.
/// </summary>
public class InhaleActivity : BreathActivity {
  public InhaleActivity(string n, float d, int r) : base("inhale", n, d, r) {}
}
