/*
 * Drives a Spine skeleton. It exposes the Skeleton, a LateUpdate entry point, and three
 * bone-update events whose handlers receive a SkeletonRenderer.
 */
using Spine;

public delegate void UpdateBonesDelegate(SkeletonRenderer skeletonRenderer);

public interface ISkeletonAnimation
{
	event UpdateBonesDelegate UpdateLocal;
	event UpdateBonesDelegate UpdateWorld;
	event UpdateBonesDelegate UpdateComplete;
	void LateUpdate();

	Skeleton Skeleton { get; }
}
