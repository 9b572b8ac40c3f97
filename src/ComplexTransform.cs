using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A named animation: simple transforms run one after another by a TransformExecutor. The steps
/// are shared by every run, so a caller may set their values (e.g. a target) before each run.
/// </summary>
public class ComplexTransform
{
	public List<ITransform> SimpleTransforms = new List<ITransform>();

	public ComplexTransform(params ITransform[] simpleTransforms)
	{
		SimpleTransforms.AddRange(simpleTransforms);
	}
}
