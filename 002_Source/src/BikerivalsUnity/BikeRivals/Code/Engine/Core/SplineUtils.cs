// The game's spline helper: Catmull-Rom interpolation through its basis matrix.
public static class SplineUtils
{
	static float[,] matrix;

	// The Catmull-Rom basis: row k gives the coefficient of t^k from the four control values.
	public static void InitMatrix()
	{
		matrix = new float[,]
		{
			{ 0f, 1f, 0f, 0f },
			{ -0.5f, 0f, 0.5f, 0f },
			{ 1f, -2.5f, 2f, -0.5f },
			{ -0.5f, 1.5f, -1.5f, 0.5f },
		};
	}

	// The value at t (0..1) on the segment from p1 to p2, p0 and p3 being the neighbours.
	public static float CatmullRomP1(float p0, float p1, float p2, float p3, float t)
	{
		float[] p = { p0, p1, p2, p3 };
		float result = 0f, power = 1f;
		for (int k = 0; k < 4; k++)
		{
			float coefficient = 0f;
			for (int i = 0; i < 4; i++)
			{
				coefficient += matrix[k, i] * p[i];
			}
			result += coefficient * power;
			power *= t;
		}
		return result;
	}
}
