/// <summary>
/// The sources that can hold the exercise icon visible (kControl.SetExerciseVisible).
/// </summary>
public enum ExerciseLockType {
	Text,
	Info,
	Quiz
}
