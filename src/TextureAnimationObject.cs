/*
 * Animates an obstacle by cycling the main texture of one renderer's shared material through
 * textureList at fps frames per second, starting on spawn. Because the shared material itself is
 * changed, every renderer using it shows the same frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 序列帧云障碍物
/// </summary>
public class TextureAnimationObject: ObstacleObject
{
	//动画所在Renderer
	public Renderer targetRenderer;

	//图片序列
	public List<Texture2D> textureList = new List<Texture2D>();

	//每秒帧数
	public float fps = 6f;

	int curIdx;

	Texture2D curTexture;

	Material _mat;

	bool _animating = false;

	#region Implementation of InfiniteObject

	public override void OnSpawned()
	{
		base.OnSpawned();

		if (targetRenderer != null)
		{
			_mat = targetRenderer.sharedMaterial;

			if (textureList.Count > 0)
			{
				curIdx = 0;
				curTexture = textureList[curIdx];
				_mat.mainTexture = curTexture;

				StartCoroutine(Animate());
				_animating = true;
			}
		}
	}

	/// <summary>
	/// Waits 1/fps seconds per frame, about 0.167 s at 6 fps, and wraps the index with modulo, so
	/// with 4 textures index 3 is followed by 0; frames hold while paused or over.
	/// </summary>
	IEnumerator Animate()
	{
		while (true)
		{
			float frameInterval = 1f / fps;

			yield return new WaitForSeconds(frameInterval);

			//不暂停游戏才加载下一帧
			if (!GameManager.instance.isPause && ! GameManager.instance.isGameOver)
			{
				//取摸
				++curIdx;
				curIdx = curIdx % textureList.Count;
				curTexture = textureList [curIdx];

				_mat.mainTexture = curTexture;		
			}

			yield return 0;
		}
	}

	#endregion
}
