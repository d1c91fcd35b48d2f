// Stand-in of GoKit's paths: GoSpline (lines, Bezier or Catmull-Rom over the nodes) and the GoDummyPath component that holds nodes.
using System.Collections.Generic;
using UnityEngine;

public class GoSpline
{
	readonly List<Vector3> _nodes;
	readonly bool _straight;
	float[] _lengths;

	public GoSpline(IEnumerable<Vector3> nodes, bool useStraightLines = false)
	{
		_nodes = new List<Vector3>(nodes);
		_straight = useStraightLines;
	}

	/// <summary>Measures the segments of a straight-line path, so that points are spread by distance.</summary>
	public void buildPath()
	{
		_lengths = new float[System.Math.Max(_nodes.Count - 1, 0)];
		for (int i = 0; i < _lengths.Length; i++) _lengths[i] = (_nodes[i + 1] - _nodes[i]).magnitude;
	}

	/// <summary>
	/// Point at t (0..1). Two nodes or straight lines: along the lines. Three nodes: quadratic Bezier; four: cubic Bezier.
	/// More: Catmull-Rom from the second to the next-to-last node, the first and last nodes only steering the ends.
	/// </summary>
	public Vector3 getPointOnPath(float t)
	{
		int n = _nodes.Count;
		if (n == 0) return Vector3.zero;
		if (n == 1) return _nodes[0];
		t = Mathf.Clamp01(t);
		if (_straight || n == 2) return pointOnLines(t);
		float u = 1f - t;
		if (n == 3) return _nodes[0] * (u * u) + _nodes[1] * (2f * u * t) + _nodes[2] * (t * t);
		if (n == 4) return _nodes[0] * (u * u * u) + _nodes[1] * (3f * u * u * t) + _nodes[2] * (3f * u * t * t) + _nodes[3] * (t * t * t);
		int segments = n - 3;
		int s = Mathf.Min((int)(t * segments), segments - 1);
		float x = t * segments - s;
		Vector3 p0 = _nodes[s], p1 = _nodes[s + 1], p2 = _nodes[s + 2], p3 = _nodes[s + 3];
		return 0.5f * (2f * p1 + (p2 - p0) * x + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (x * x) + (3f * p1 - p0 - 3f * p2 + p3) * (x * x * x));
	}

	Vector3 pointOnLines(float t)
	{
		if (_lengths == null || _lengths.Length != _nodes.Count - 1) buildPath();
		float total = 0f;
		foreach (var l in _lengths) total += l;
		float d = t * total;
		for (int i = 0; i < _lengths.Length; i++)
		{
			if (d <= _lengths[i] || i == _lengths.Length - 1)
				return _lengths[i] > 0f ? _nodes[i] + (_nodes[i + 1] - _nodes[i]) * Mathf.Min(d / _lengths[i], 1f) : _nodes[i + 1];
			d -= _lengths[i];
		}
		return _nodes[_nodes.Count - 1];
	}
}

public class GoDummyPath : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>();
}
