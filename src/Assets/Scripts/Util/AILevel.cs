/// <summary>
/// AI difficulty; AttractMode picks one of these three at random.
/// </summary>
public enum AILevel {
	easy,
	medium,
	hard
}
