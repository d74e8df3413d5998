/*
 * Fetches story lists, single stories and assets (audio clips, textures and asset bundles) through
 * ObservableUWR, and keeps local copies under Settings.LocalStoragePath. The story and
 * single-asset load methods on Backend pass their work to GeneralBackend. GeneralBackend resolves
 * a FilePath for each request and reads the cached file through filePath.url when it exists.
 * Otherwise it downloads the file or reports an error, depending on the overload. Every
 * subscription is added to a CompositeDisposable, either the caller's or the shared field, and the
 * batch methods start each list item only from the previous item's callback. LoadAllAssets reads
 * only cached files, so a DownloadAllAssets or DownloadAsset call for those assets has to finish
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelviDor.Data.Asset;
using WelviDor.Data.Backend;
using WelviDor.Data.Properties;
using UniRx;
using UnityEngine;

namespace WelviDor.BackEnd
{
    /// <summary>
    /// Entry point for story and asset requests. Each request is tied to a CompositeDisposable;
    /// when the caller passes none, the shared field is used and ClearProcess cancels it.
    /// </summary>
    public class Backend : Singleton<Backend>
    {
        /// <summary>
        /// The same operations served straight from the network; nothing is read from or written to
        /// local files.
        /// </summary>
        private static class WebGLBackend
        {
            /// <summary>
            /// Requests Api.GetStories() and parses the body as StoriesReturnData. A non-empty list
            /// goes to onComplete. A request error or a parse exception goes to onError. The
            /// subscription joins the given composite, so disposing it stops the request before
            /// either callback runs.
            /// </summary>
            public static void GetStories(CompositeDisposable disposables,
                bool force, Action<List<StoryData>> onComplete, Action onError)
            {
                DevLogger.Log($"{nameof(WebGLBackend)}.{nameof(GetStories)}()");
                // Only UWRErrorException is caught. CatchIgnore logs it, reports onError and ends
                // the stream without a value.
                ObservableUWR.Get(Api.GetStories()).CatchIgnore((UWRErrorException ex) =>
                {
                    DevLogger.LogError($"{nameof(WebGLBackend)}.{nameof(GetStories)}() : failed : {ex}");
                    onError?.Invoke();
                }).Subscribe((json) =>
                {
                    // The try covers both the parsing and the onComplete call. An exception thrown
                    // by onComplete is therefore logged as a parse failure and also reported
                    // through onError.
                    try
                    {
                        var result = Json.Deserialize<StoriesReturnData>(json);
                        // An empty or missing list only logs a warning; neither onComplete nor
                        // onError runs.
                        if (result.list == null || result.list.Count <= 0)
                        {
                            DevLogger.LogWarning($"{nameof(WebGLBackend)}.{nameof(GetStories)}() : no story found");
                        }
                        else
                        {
                            onComplete?.Invoke(result.list);
                        }
                    }
                    catch (Exception ex)
                    {
                        DevLogger.LogError($"{nameof(WebGLBackend)}.{nameof(GetStories)}() : cannot parse returned data : {ex}");
                        onError?.Invoke();
                    }
                }).AddTo(disposables);
            }

            /// <summary>
            /// Requests the story at the URL built from data.id and parses it as StoryProperties. A
            /// request error, a parse exception and an empty story id each end in onError. A parsed
            /// story that carries an id goes to onLoaded.
            /// </summary>
            public static void LoadStory(CompositeDisposable disposables, StoryData data,
                Action<StoryProperties> onLoaded, Action onError)
            {
                DevLogger.Log($"{nameof(WebGLBackend)}.{nameof(LoadStory)}() : " +
                          $"id={data.id}, name={data.name}");
                // UWRErrorException failures are handled in the CatchIgnore below. The stream then
                // ends without a value, so the Subscribe body does not run for that request.
                ObservableUWR.Get(Api.GetStory(data.id))
                    .CatchIgnore((UWRErrorException ex) =>
                    {
                        DevLogger.LogError($"{nameof(WebGLBackend)}.{nameof(LoadStory)}() :  " +
                                  $"id={data.id}, name={data.name} : failed : {ex}");
                        onError?.Invoke();
                    })
                    .Subscribe((json) =>
                    {
                        try
                        {
                            var story = Json.Deserialize<StoryProperties>(json);
                            // The id is the only content check on the parsed story. A body that
                            // deserializes but carries Guid.Empty is treated like a failed request
                            // and never reaches onLoaded.
                            if (story.id == Guid.Empty)
                            {
                                DevLogger.LogError($"{nameof(WebGLBackend)}.{nameof(LoadStory)}() :  " +
                                               $"id={data.id}, name={data.name} : invalid id");
                                onError?.Invoke();
                                return;
                            }

                            // onLoaded sits inside the try, so an exception it throws is caught
                            // below and also reported through onError.
                            onLoaded?.Invoke(story);
                        }
                        catch (Exception ex)
                        {
                            DevLogger.LogError($"{nameof(WebGLBackend)}.{nameof(LoadStory)}() : " +
                                          $"id={data.id}, name={data.name} : failed : {ex}");
                            onError?.Invoke();
                        }
                    })
                    .AddTo(disposables);
            }

            /// <summary>
            /// The single-callback overloads build the SingleAsset and call Initialize on it before
            /// passing it on. The two-argument overloads hand over the raw clip, texture or bundle
            /// next to a wrapper on which Initialize was not called.
            /// </summary>
            public static void LoadAudioAsset(CompositeDisposable disposables, AssetData asset,
                Action<SingleAsset> onLoaded, Action onError)
            {
                // In this class the audio type is parsed from the whole URL string, while
                // GeneralBackend passes only the extension taken from the URL. This overload runs
                // neither Validate nor the asset.type check before it looks at the audio type.
                var audioType = SupportedObjects.ParseExtensionToAudioType(asset.url);
                if (audioType == AudioType.UNKNOWN)
                {
                    DevLogger.LogError(
                        $"{nameof(WebGLBackend)}.{nameof(LoadAudioAsset)}()`1 : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"audio type={audioType} is invalid");
                    onError?.Invoke();
                    return;
                }

                DevLogger.Log(
                    $"{nameof(WebGLBackend)}.{nameof(LoadAudioAsset)}()`1 : " +
                    $"id={asset.id}, name={asset.name} : " +
                    $"load file from {asset.url}");
                // GetAudioClip takes the parsed type as its second argument, so the request cannot
                // start before the UNKNOWN check above has passed.
                ObservableUWR.GetAudioClip(asset.url, audioType)
                    .CatchIgnore((UWRErrorException ex) =>
                    {
                        DevLogger.LogError(
                            $"{nameof(WebGLBackend)}.{nameof(LoadAudioAsset)}()`1 : " +
                            $"id={asset.id}, name={asset.name} : " +
                            $"failed : {ex}");
                        onError?.Invoke();
                    })
                    .Subscribe((audioClip) =>
                    {
                        DevLogger.Log(
                            $"{nameof(WebGLBackend)}.{nameof(LoadAudioAsset)}()`1 : " +
                            $"id={asset.id}, name={asset.name} : success");
                        // A new SingleAsset is built for every successful request. Two loads of
                        // the same AssetData therefore give two separate wrappers, each
                        // initialized with its own clip.
                        var data = new SingleAsset(asset);
                        data.Initialize(audioClip);
                        onLoaded?.Invoke(data);
                    })
                    .AddTo(disposables);
            }

            /// <summary>
            /// Unlike the two-callback image overload, this one runs neither Validate nor the
            /// asset.type check. It requests any URL as a texture, and only the outcome of the
            /// request decides between onLoaded and onError.
            /// </summary>
            public static void LoadImageAsset(CompositeDisposable disposables, AssetData asset,
                Action<SingleAsset> onLoaded, Action onError)
            {
                DevLogger.Log(
                    $"{nameof(WebGLBackend)}.{nameof(LoadImageAsset)}()`1 : " +
                    $"id={asset.id}, name={asset.name} : " +
                    $"load file from {asset.url}");
                ObservableUWR.GetTexture2D(asset.url)
                    .CatchIgnore((UWRErrorException ex) =>
                    {
                        DevLogger.LogError(
                            $"{nameof(WebGLBackend)}.{nameof(LoadImageAsset)}()`1 : " +
                            $"id={asset.id}, name={asset.name} : " +
                            $"failed : {ex}");
                        onError?.Invoke();
                    })
                    .Subscribe((texture) =>
                    {
                        DevLogger.Log(
                            $"{nameof(WebGLBackend)}.{nameof(LoadImageAsset)}()`1 : " +
                            $"id={asset.id}, name={asset.name} : success");
                        var data = new SingleAsset(asset);
                        data.Initialize(texture);
                        onLoaded?.Invoke(data);
                    })
                    .AddTo(disposables);
            }

            /// <summary>
            /// The bundle is requested from data.url with no validity or type check. On success the
            /// loaded AssetBundle is wrapped together with data in a new BundleAsset, which is the
            /// only argument onLoaded receives.
            /// </summary>
            public static void LoadBundleAsset(CompositeDisposable disposables, AssetData data,
                Action<BundleAsset> onLoaded, Action onError)
            {
                DevLogger.Log(
                    $"{nameof(WebGLBackend)}.{nameof(LoadBundleAsset)}()`1 : " +
                    $"id={data.id}, name={data.name} : " +
                    $"load file from {data.url}");
                ObservableUWR.GetAssetBundle(data.url)
                    .CatchIgnore((UWRErrorException ex) =>
                    {
                        DevLogger.LogError(
                            $"{nameof(WebGLBackend)}.{nameof(LoadBundleAsset)}()`1 : " +
                            $"id={data.id}, name={data.name} : " +
                            $"failed : {ex}");
                        onError?.Invoke();
                    })
                    .Subscribe((bundle) =>
                    {
                        DevLogger.Log(
                            $"{nameof(WebGLBackend)}.{nameof(LoadBundleAsset)}()`1 : " +
                            $"id={data.id}, name={data.name} : success");
                        onLoaded?.Invoke(new BundleAsset(data, bundle));
                    })
                    .AddTo(disposables);
            }

            /// <summary>
            /// Validates the data and checks the asset type before any request. Each failure
            /// reports onError once and returns.
            /// </summary>
            public static void LoadAudioAsset(CompositeDisposable disposables, AssetData asset,
                Action<SingleAsset, AudioClip> onLoaded, Action onError)
            {
                // None of these checks touches the network, so an asset that fails any of them
                // never reaches ObservableUWR and costs no request.
                if (!asset.Validate())
                {
                    DevLogger.LogError(
                        $"{nameof(WebGLBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"asset is not valid");
                    onError?.Invoke();
                    return;
                }

                // The type check comes before the extension check. An Image asset whose URL ends
                // in an audio extension therefore still fails here, with an object type error
                // rather than an audio type error.
                if (asset.type != AssetType.Audio)
                {
                    DevLogger.LogError(
                        $"{nameof(WebGLBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"object type={asset.type} is invalid");
                    onError?.Invoke();
                    return;
                }

                var audioType = SupportedObjects.ParseExtensionToAudioType(asset.url);
                if (audioType == AudioType.UNKNOWN)
                {
                    DevLogger.LogError(
                        $"{nameof(WebGLBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"audio type={audioType} is invalid");
                    onError?.Invoke();
                    return;
                }

                DevLogger.Log(
                    $"{nameof(WebGLBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                    $"id={asset.id}, name={asset.name} : " +
                    $"download audio from url={asset.url}");
                // The request uses the same asset.url that the audio type was parsed from. A URL
                // that passed the check above is the one being downloaded.
                ObservableUWR.GetAudioClip(asset.url, audioType)
                    .CatchIgnore((UWRErrorException ex) =>
                    {
                        DevLogger.LogError(
                            $"{nameof(WebGLBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                            $"id={asset.id}, name={asset.name} : " +
                            $"failed download url={asset.url} : {ex}");
                        onError?.Invoke();
                    })
                    .Subscribe((audioClip) =>
                    {
                        DevLogger.Log(
                            $"{nameof(WebGLBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                            $"id={asset.id}, name={asset.name} : success");
                        onLoaded?.Invoke(new SingleAsset(asset), audioClip);
                    })
                    .AddTo(disposables);
            }

            /// <summary>
            /// Runs the same validity and type checks as the audio overload but has no format step,
            /// because GetTexture2D takes only the URL.
            /// </summary>
            public static void LoadImageAsset(CompositeDisposable disposables, AssetData asset,
                Action<SingleAsset, Texture2D> onLoaded, Action onError)
            {
                if (!asset.Validate())
                {
                    DevLogger.LogError(
                        $"{nameof(WebGLBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"asset is not valid");
                    onError?.Invoke();
                    return;
                }

                if (asset.type != AssetType.Image)
                {
                    DevLogger.LogError(
                        $"{nameof(WebGLBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"object type={asset.type} is invalid");
                    onError?.Invoke();
                    return;
                }

                DevLogger.Log(
                    $"{nameof(WebGLBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                    $"id={asset.id}, name={asset.name} : " +
                    $"download audio from url={asset.url}");
                ObservableUWR.GetTexture2D(asset.url)
                    .CatchIgnore((UWRErrorException ex) =>
                    {
                        DevLogger.LogError(
                            $"{nameof(WebGLBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                            $"id={asset.id}, name={asset.name} : " +
                            $"failed download url={asset.url} : {ex}");
                        onError?.Invoke();
                    })
                    .Subscribe((texture) =>
                    {
                        DevLogger.Log(
                            $"{nameof(WebGLBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                            $"id={asset.id}, name={asset.name} : success");
                        onLoaded?.Invoke(new SingleAsset(asset), texture);
                    })
                    .AddTo(disposables);
            }

            /// <summary>
            /// Only Validate guards this overload. asset.type is not compared with AssetType.Bundle
            /// here, while the audio and image versions each check their own type.
            /// </summary>
            public static void LoadBundleAsset(CompositeDisposable disposables, AssetData data,
                Action<BundleAsset, UnityEngine.AssetBundle> onLoaded, Action onError)
            {
                if (!data.Validate())
                {
                    DevLogger.LogError(
                        $"{nameof(WebGLBackend)}.{nameof(LoadBundleAsset)}()`2 : " +
                        $"id={data.id}, name={data.name} : " +
                        $"asset is not valid");
                    onError?.Invoke();
                    return;
                }

                DevLogger.Log(
                    $"{nameof(WebGLBackend)}.{nameof(LoadBundleAsset)}()`2 : " +
                    $"id={data.id}, name={data.name} : " +
                    $"download audio from url={data.url}");
                ObservableUWR.GetAssetBundle(data.url)
                    .CatchIgnore((UWRErrorException ex) =>
                    {
                        DevLogger.LogError(
                            $"{nameof(WebGLBackend)}.{nameof(LoadBundleAsset)}()`2 : " +
                            $"id={data.id}, name={data.name} : " +
                            $"failed download url={data.url} : {ex}");
                        onError?.Invoke();
                    })
                    .Subscribe((bundle) =>
                    {
                        DevLogger.Log(
                            $"{nameof(WebGLBackend)}.{nameof(LoadBundleAsset)}()`2 : " +
                            $"id={data.id}, name={data.name} : success");
                        // The same AssetBundle reaches the caller twice: once inside the new
                        // BundleAsset and once as the second argument.
                        onLoaded?.Invoke(new BundleAsset(data, bundle), bundle);
                    })
                    .AddTo(disposables);
            }
        }

        /// <summary>
        /// Builds request URLs by string interpolation on BaseUrl. Values are inserted as given,
        /// with no URL encoding.
        /// </summary>
        private static class Api
        {
            /// <summary>
            /// Every endpoint below starts with this constant, so changing it moves all story
            /// requests at once.
            /// </summary>
            public const string BaseUrl = "https://api.storyservice.example/v1";

            /// <summary>
            /// The last segment of this URL also names the cached list file, because
            /// GeneralBackend.GetStories passes it to GetFilePathFromUrl. Changing the path here
            /// renames the cache file too, and a list cached under the old name is no longer found.
            /// </summary>
            public static string GetStories()
            {
                return $"{BaseUrl}/stories";
            }

            /// <summary>
            /// The text is inserted unchanged. The cache name in GetStoryFilePath comes from a
            /// Guid, so the URL and the cache file agree only when this text matches that Guid's
            /// default form.
            /// </summary>
            public static string GetStory(string guid)
            {
                return $"{BaseUrl}/stories/{guid}";
            }

            /// <summary>
            /// The Guid formats as lower-case hex digits in hyphenated groups, the same text used
            /// for the story's cache file name.
            /// </summary>
            public static string GetStory(Guid id)
            {
                return $"{BaseUrl}/stories/{id}";
            }
        }

        /// <summary>
        /// Cache-backed versions of the same operations. Each method resolves a FilePath under
        /// Settings.LocalStoragePath, which also creates the target folder when it is missing, and
        /// then loads from filePath.url when the file exists. When the file is missing, the story
        /// methods and the two-callback asset loaders download it first, while the single-callback
        /// asset loaders report onError.
        /// </summary>
        private static class GeneralBackend
        {
            /// <summary>
            /// Reads the cached list when present, otherwise downloads it. With force the cache
            /// folder is wiped first, so the download always happens.
            /// </summary>
            public static void GetStories(CompositeDisposable disposables,
                bool force, Action<List<StoryData>> onComplete, Action onError)
            {
                var link = Api.GetStories();
                // The path is resolved before the request is made. With force, the stories folder
                // has already been deleted and recreated by the time the download starts. If that
                // download then fails, neither the list nor any single story is left in the cache.
                var filePath = GetFilePathFromUrl(link, "stories", forceNotExist: force);
                DevLogger.Log($"{nameof(GeneralBackend)}.{nameof(GetStories)}()");
                if (filePath.existed)
                {
                    DevLogger.Log(
                        $"{nameof(GeneralBackend)}.{nameof(GetStories)}() : " +
                        $"loading file from path={filePath}");
                    // The cached copy is read through the same request call, with filePath.url in
                    // place of the web address.
                    link = filePath.url;
                }
                else
                {
                    DevLogger.Log($"{nameof(GeneralBackend)}.{nameof(GetStories)}() : " +
                          $"url={link} : downloading to path={filePath}");
                }

                // Both sources go through the same parse-and-write path below. A list read from
                // the cache is therefore parsed and written back to the same file on every call.
                ObservableUWR.Get(link)
                    .CatchIgnore((UWRErrorException ex) =>
                    {
                        onError?.Invoke();
                        DevLogger.LogError(
                            $"{nameof(GeneralBackend)}.{nameof(GetStories)}() : failed : {ex}");
                    })
                    .Subscribe((json) =>
                    {
                        try
                        {
                            var result = Json.Deserialize<StoriesReturnData>(json);
                            // An empty or missing list is not written to disk, so the next call
                            // downloads again. onComplete still runs and may receive null or an
                            // empty list.
                            if (result.list == null || result.list.Count <= 0)
                            {
                                DevLogger.LogWarning(
                                    $"{nameof(GeneralBackend)}.{nameof(GetStories)}() : no story found");
                            }
                            else
                            {
                                // The raw response text is stored rather than a re-serialized
                                // copy, so the file holds exactly the body that was just parsed.
                                File.WriteAllText(filePath.path, json);
                            }

                            // This call sits inside the try. A failed write skips it and reports
                            // onError instead. An exception thrown by onComplete itself also
                            // reaches the catch, so onError can run after onComplete.
                            onComplete?.Invoke(result.list);
                        }
                        catch (Exception ex)
                        {
                            onError?.Invoke();
                            DevLogger.LogError(
                                $"{nameof(GeneralBackend)}.{nameof(GetStories)}() : " +
                                $"cannot parse returned data : {ex}");
                        }
                    }).AddTo(disposables);
            }

            /// <summary>
            /// Reads the story from the stories folder when it is present, and otherwise requests
            /// Api.GetStory(data.id). On success the text is stored at that path and the parsed
            /// story goes to onLoaded. The URL and the file name both come from data.id, so one id
            /// maps to one cache file.
            /// </summary>
            public static void LoadStory(CompositeDisposable disposables, StoryData data,
                Action<StoryProperties> onLoaded, Action onError)
            {
                var link = Api.GetStory(data.id);
                // A cached story is read back and never refreshed here; only GetAllStories with
                // force removes it. A cached file that fails to parse keeps failing until then.
                var filePath = GetStoryFilePath(data.id);
                DevLogger.Log(
                    $"{nameof(GeneralBackend)}.{nameof(LoadStory)}() : " +
                    $"id={data.id}, name={data.name}");
                if (filePath.existed)
                {
                    DevLogger.Log(
                        $"{nameof(GeneralBackend)}.{nameof(GetStories)}() : " +
                        $"id={data.id}, name={data.name} : loading file from path={filePath}");
                    link = filePath.url;
                }
                else
                {
                    DevLogger.Log($"{nameof(GeneralBackend)}.{nameof(GetStories)}() : " +
                          $"id={data.id}, name={data.name} : downloading to path={filePath}");
                }

                ObservableUWR.Get(link)
                    .CatchIgnore((UWRErrorException ex) =>
                    {
                        DevLogger.LogError(
                            $"{nameof(GeneralBackend)}.{nameof(LoadStory)}() : " +
                            $"id={data.id}, name={data.name} : failed : {ex}");
                        onError?.Invoke();
                    })
                    .Subscribe((json) =>
                    {
                        try
                        {
                            // A parse exception reaches the catch before the write, so text that
                            // cannot be parsed is not written by this method.
                            var story = Json.Deserialize<StoryProperties>(json);
                            // A story with an empty id is rejected before the write, so it never
                            // reaches the cache.
                            if (story.id == Guid.Empty)
                            {
                                DevLogger.LogError(
                                    $"{nameof(GeneralBackend)}.{nameof(LoadStory)}() : " +
                                    $"id={data.id}, name={data.name} : invalid id");
                                onError?.Invoke();
                                return;
                            }

                            // A story that came from the cache is written back with the same text.
                            File.WriteAllText(filePath.path, json);
                            // onLoaded runs after the write and inside the try. A failed write
                            // skips it and reports onError, and an exception thrown by onLoaded
                            // itself is also reported through onError.
                            onLoaded?.Invoke(story);
                        }
                        catch (Exception ex)
                        {
                            DevLogger.LogError(
                                $"{nameof(GeneralBackend)}.{nameof(LoadStory)}() : " +
                                $"id={data.id}, name={data.name} : failed : {ex}");
                            onError?.Invoke();
                        }
                    }).AddTo(disposables);
            }

            /// <summary>
            /// Cache-only loader used by LoadAllAssets. It checks neither Validate nor asset.type.
            /// LoadAllAssets prepares and validates each entry and picks this overload by type
            /// before calling it.
            /// </summary>
            public static void LoadAudioAsset(CompositeDisposable disposables, AssetData asset,
                Action<SingleAsset> onLoaded, Action onError)
            {
                var filePath = GetFilePath(asset);
                // The audio type comes from the URL's extension. An unknown type fails before the
                // file is even looked for.
                var audioType = SupportedObjects.ParseExtensionToAudioType(filePath.extension);
                if (audioType == AudioType.UNKNOWN)
                {
                    DevLogger.LogError(
                            $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`1 : " +
                            $"id={asset.id}, name={asset.name} : " +
                            $"audio type={audioType} is not supported");
                    onError?.Invoke();
                    return;
                }

                // This overload never downloads, so a file not yet cached is an error.
                if (!filePath.existed)
                {
                    DevLogger.LogError(
                        $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`1 : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"file is not existed : {filePath}");
                    onError?.Invoke();
                    return;
                }

                DevLogger.Log(
                    $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`1 : " +
                    $"id={asset.id}, name={asset.name} : " +
                    $"load file from {filePath}");
                // The resolved path and audio type are passed on, so the private overload does not
                // parse them again.
                LoadAudioAsset(filePath, audioType, disposables, asset, onLoaded, onError);
            }

            /// <summary>
            /// Loads the clip from filePath.url with the audioType that was already parsed. It then
            /// wraps the clip in a SingleAsset on which Initialize has run, the same result shape
            /// as the WebGL single-callback audio loader.
            /// </summary>
            private static void LoadAudioAsset(FilePath filePath, AudioType audioType,
                CompositeDisposable disposables, AssetData asset, Action<SingleAsset> onLoaded, Action onError)
            {
                ObservableUWR.GetAudioClip(filePath.url, audioType)
                    .CatchIgnore((UWRErrorException ex) =>
                    {
                        DevLogger.LogError(
                            $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`1 : " +
                            $"id={asset.id}, name={asset.name} : " +
                            $"failed : {ex}");
                        onError?.Invoke();
                    })
                    .Subscribe((audioClip) =>
                    {
                        DevLogger.Log(
                            $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`1 : " +
                            $"id={asset.id}, name={asset.name} : success");
                        var data = new SingleAsset(asset);
                        data.Initialize(audioClip);
                        onLoaded?.Invoke(data);
                    })
                    .AddTo(disposables);
            }

            /// <summary>
            /// Cache-only, like the audio overload, but with no format check: a missing file is the
            /// only condition tested before the request.
            /// </summary>
            public static void LoadImageAsset(CompositeDisposable disposables, AssetData asset,
                Action<SingleAsset> onLoaded, Action onError)
            {
                var filePath = GetFilePath(asset);
                if (!filePath.existed)
                {
                    DevLogger.LogError(
                        $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`1 : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"file is not existed : {filePath}");
                    onError?.Invoke();
                    return;
                }

                DevLogger.Log(
                    $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`1 : " +
                    $"id={asset.id}, name={asset.name} : " +
                    $"load file from {asset.url}");
                // The texture is read from filePath.url, the cached copy, and not from asset.url.
                // The log line above names the web address only for reference.
                ObservableUWR.GetTexture2D(filePath.url)
                    .CatchIgnore((UWRErrorException ex) =>
                    {
                        DevLogger.LogError(
                            $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`1 : " +
                            $"id={asset.id}, name={asset.name} : " +
                            $"failed : {ex}");
                        onError?.Invoke();
                    })
                    .Subscribe((texture) =>
                    {
                        DevLogger.Log(
                            $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`1 : " +
                            $"id={asset.id}, name={asset.name} : success");
                        var data = new SingleAsset(asset);
                        data.Initialize(texture);
                        onLoaded?.Invoke(data);
                    })
                    .AddTo(disposables);
            }

            /// <summary>
            /// Cache-only bundle loader. The bundle is read from filePath.url and wrapped in a new
            /// BundleAsset with the original AssetData.
            /// </summary>
            public static void LoadBundleAsset(CompositeDisposable disposables, AssetData data,
                Action<BundleAsset> onLoaded, Action onError)
            {
                var filePath = GetFilePath(data);
                if (!filePath.existed)
                {
                    DevLogger.LogError(
                        $"{nameof(GeneralBackend)}.{nameof(LoadBundleAsset)}()`1 : " +
                        $"id={data.id}, name={data.name} : " +
                        $"file is not existed : {filePath}");
                    onError?.Invoke();
                    return;
                }

                DevLogger.Log(
                    $"{nameof(GeneralBackend)}.{nameof(LoadBundleAsset)}()`1 : " +
                    $"id={data.id}, name={data.name} : " +
                    $"load file from {filePath.url}");
                ObservableUWR.GetAssetBundle(filePath.url)
                    .CatchIgnore((UWRErrorException ex) =>
                    {
                        DevLogger.LogError(
                            $"{nameof(GeneralBackend)}.{nameof(LoadBundleAsset)}()`1 : " +
                            $"id={data.id}, name={data.name} : " +
                            $"failed : {ex}");
                        onError?.Invoke();
                    })
                    .Subscribe((bundle) =>
                    {
                        DevLogger.Log(
                            $"{nameof(GeneralBackend)}.{nameof(LoadBundleAsset)}()`1 : " +
                            $"id={data.id}, name={data.name} : success");
                        onLoaded?.Invoke(new BundleAsset(data, bundle));
                    })
                    .AddTo(disposables);
            }

            /// <summary>
            /// Loads from the cache when the file is present. Otherwise it downloads to the cache
            /// path and then loads the saved file. Needs a valid Audio asset whose URL extension
            /// maps to a known AudioType.
            /// </summary>
            public static void LoadAudioAsset(CompositeDisposable disposables, AssetData asset,
                Action<SingleAsset, AudioClip> onLoaded, Action onError)
            {
                if (!asset.Validate())
                {
                    DevLogger.LogError(
                        $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"asset is not valid");
                    onError?.Invoke();
                    return;
                }

                if (asset.type != AssetType.Audio)
                {
                    DevLogger.LogError(
                        $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"object type={asset.type} is invalid");
                    onError?.Invoke();
                    return;
                }

                // Validity and type are checked before the path is resolved, so an asset that
                // fails them does not create the assets folder. The extension still comes from the
                // URL, so it decides the audio type even when the cached file is the one read.
                var filePath = GetFilePath(asset);
                var audioType = SupportedObjects.ParseExtensionToAudioType(filePath.extension);
                if (audioType == AudioType.UNKNOWN)
                {
                    DevLogger.LogError(
                        $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"audio type={audioType} is invalid");
                    onError?.Invoke();
                    return;
                }

                // A cached file is loaded directly and the method returns after subscribing, so
                // nothing is downloaded for it.
                if (filePath.existed)
                {
                    DevLogger.Log(
                        $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"load audio from path={filePath}");
                    ObservableUWR.GetAudioClip(filePath.url, audioType)
                        .CatchIgnore((UWRErrorException ex) =>
                        {
                            DevLogger.LogError(
                                $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                                $"id={asset.id}, name={asset.name} : " +
                                $"load failed path={filePath} : {ex}");
                            onError?.Invoke();
                        })
                        .Subscribe((audioClip) =>
                        {
                            DevLogger.Log(
                                $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                                $"id={asset.id}, name={asset.name} : success");
                            onLoaded?.Invoke(new SingleAsset(asset), audioClip);
                        })
                        .AddTo(disposables);
                    return;
                }

                DevLogger.Log(
                    $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                    $"id={asset.id}, name={asset.name} : " +
                    $"download audio from url={asset.url}");
                // The path emitted by the download is ignored. The load that follows uses
                // filePath, which was resolved before the download started.
                ObservableUWR.GetFileAndGetPath(asset.url, filePath.path)
                    .CatchIgnore((UWRErrorException ex) =>
                    {
                        DevLogger.LogError(
                            $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                            $"id={asset.id}, name={asset.name} : " +
                            $"download failed url={asset.url} : {ex}");
                        // A download failure ends in onError without any attempt to load from
                        // filePath.
                        onError?.Invoke();
                    })
                    .Subscribe((_) =>
                    {
                        DevLogger.Log(
                            $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                            $"id={asset.id}, name={asset.name} : " +
                            $"load audio from path={filePath}");
                        // This load starts inside the download's callback, after the file has been
                        // written to filePath.path. Its subscription joins the same composite as
                        // the download, so clearing that composite stops the chain at either
                        // stage.
                        ObservableUWR.GetAudioClip(filePath.url, audioType)
                            .CatchIgnore((UWRErrorException ex) =>
                            {
                                DevLogger.LogError(
                                    $"{nameof(GeneralBackend)}.{nameof(LoadAudioAsset)}()`2 : " +
                                    $"id={asset.id}, name={asset.name} : " +
                                    $"load failed path={filePath} : {ex}");
                                onError?.Invoke();
                            })
                            .Subscribe((audioClip) =>
                            {
                                DevLogger.Log(
                                    $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                                    $"id={asset.id}, name={asset.name} : success");
                                onLoaded?.Invoke(new SingleAsset(asset), audioClip);
                            })
                            .AddTo(disposables);
                    })
                    .AddTo(disposables);
            }

            public static void LoadImageAsset(CompositeDisposable disposables, AssetData asset,
                Action<SingleAsset, Texture2D> onLoaded, Action onError)
            {
                if (!asset.Validate())
                {
                    DevLogger.LogError(
                        $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"asset is not valid");
                    onError?.Invoke();
                    return;
                }

                if (asset.type != AssetType.Image)
                {
                    DevLogger.LogError(
                        $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"object type={asset.type} is invalid");
                    onError?.Invoke();
                    return;
                }

                // Same cache-or-download flow as the audio overload, without an audio type to
                // derive.
                var filePath = GetFilePath(asset);
                if (filePath.existed)
                {
                    DevLogger.Log(
                        $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                        $"id={asset.id}, name={asset.name} : load audio from path={filePath}");
                    ObservableUWR.GetTexture2D(filePath.url)
                        .CatchIgnore((UWRErrorException ex) =>
                        {
                            DevLogger.LogError(
                                $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                                $"id={asset.id}, name={asset.name} : " +
                                $"load failed path={filePath} : {ex}");
                            onError?.Invoke();
                        })
                        .Subscribe((texture) =>
                        {
                            DevLogger.Log(
                                $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                                $"id={asset.id}, name={asset.name} : success");
                            onLoaded?.Invoke(new SingleAsset(asset), texture);
                        })
                        .AddTo(disposables);
                    return;
                }

                DevLogger.Log(
                    $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                    $"id={asset.id}, name={asset.name} : " +
                    $"download audio from url={asset.url}");
                ObservableUWR.GetFileAndGetPath(asset.url, filePath.path)
                    .CatchIgnore((UWRErrorException ex) =>
                    {
                        DevLogger.LogError(
                            $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                            $"id={asset.id}, name={asset.name} : " +
                            $"download failed url={asset.url} : {ex}");
                        onError?.Invoke();
                    })
                    .Subscribe((_) =>
                    {
                        DevLogger.Log(
                            $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                            $"id={asset.id}, name={asset.name} : load audio from path={filePath}");
                        // Reads the downloaded file back through filePath.url, so the texture
                        // comes from disk and not from the download's response.
                        ObservableUWR.GetTexture2D(filePath.url)
                            .CatchIgnore((UWRErrorException ex) =>
                            {
                                DevLogger.LogError(
                                    $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                                    $"id={asset.id}, name={asset.name} : " +
                                    $"load failed path={filePath} : {ex}");
                                onError?.Invoke();
                            })
                            .Subscribe((texture) =>
                            {
                                DevLogger.Log(
                                    $"{nameof(GeneralBackend)}.{nameof(LoadImageAsset)}()`2 : " +
                                    $"id={asset.id}, name={asset.name} : success");
                                onLoaded?.Invoke(new SingleAsset(asset), texture);
                            })
                            .AddTo(disposables);
                    })
                    .AddTo(disposables);
            }

            public static void LoadBundleAsset(CompositeDisposable disposables, AssetData data,
                Action<BundleAsset, UnityEngine.AssetBundle> onLoaded, Action onError)
            {
                if (!data.Validate())
                {
                    DevLogger.LogError(
                        $"{nameof(GeneralBackend)}.{nameof(LoadBundleAsset)}()`2 : " +
                        $"id={data.id}, name={data.name} : " +
                        $"asset is not valid");
                    onError?.Invoke();
                    return;
                }

                // Same cache-or-download flow. Both branches end in onLoaded with the bundle or in
                // onError.
                var filePath = GetFilePath(data);
                if (filePath.existed)
                {
                    DevLogger.Log(
                        $"{nameof(GeneralBackend)}.{nameof(LoadBundleAsset)}()`2 : " +
                        $"id={data.id}, name={data.name} : load audio from path={filePath}");
                    ObservableUWR.GetAssetBundle(filePath.url)
                        .CatchIgnore((UWRErrorException ex) =>
                        {
                            DevLogger.LogError(
                                $"{nameof(GeneralBackend)}.{nameof(LoadBundleAsset)}()`2 : " +
                                $"id={data.id}, name={data.name} : " +
                                $"load failed path={filePath} : {ex}");
                            onError?.Invoke();
                        })
                        .Subscribe((bundle) =>
                        {
                            DevLogger.Log(
                                $"{nameof(GeneralBackend)}.{nameof(LoadBundleAsset)}()`2 : " +
                                $"id={data.id}, name={data.name} : success");
                            onLoaded?.Invoke(new BundleAsset(data, bundle), bundle);
                        })
                        .AddTo(disposables);
                }
                else
                {
                    DevLogger.Log(
                        $"{nameof(GeneralBackend)}.{nameof(LoadBundleAsset)}()`2 : " +
                        $"id={data.id}, name={data.name} : download audio from url={data.url}");
                    // The download writes to filePath.path before GetAssetBundle reads the file
                    // back through filePath.url, in the same two-stage order as the audio and
                    // image overloads.
                    ObservableUWR.GetFileAndGetPath(data.url, filePath.path)
                        .CatchIgnore((UWRErrorException ex) =>
                        {
                            DevLogger.LogError(
                                $"{nameof(GeneralBackend)}.{nameof(LoadBundleAsset)}()`2 : " +
                                $"id={data.id}, name={data.name} : " +
                                $"download failed url={data.url} : {ex}");
                            onError?.Invoke();
                        })
                        .Subscribe((_) =>
                        {
                            DevLogger.Log(
                                $"{nameof(GeneralBackend)}.{nameof(LoadBundleAsset)}()`2 : " +
                                $"id={data.id}, name={data.name} : load audio from path={filePath}");
                            ObservableUWR.GetAssetBundle(filePath.url)
                                .CatchIgnore((UWRErrorException ex) =>
                                {
                                    DevLogger.LogError(
                                        $"{nameof(GeneralBackend)}.{nameof(LoadBundleAsset)}()`2 : " +
                                        $"id={data.id}, name={data.name} : " +
                                        $"load failed path={filePath} : {ex}");
                                    onError?.Invoke();
                                })
                                .Subscribe((bundle) =>
                                {
                                    DevLogger.Log(
                                        $"{nameof(GeneralBackend)}.{nameof(LoadBundleAsset)}()`2 : " +
                                        $"id={data.id}, name={data.name} : success");
                                    onLoaded?.Invoke(new BundleAsset(data, bundle), bundle);
                                })
                                .AddTo(disposables);
                        })
                        .AddTo(disposables);
                }
            }
        }

        /// <summary>
        /// The file name is the last URL segment without its extension. For example,
        /// ".../v1/stories" with folder "stories" gives LocalStoragePath/stories/stories.
        /// </summary>
        private static FilePath GetFilePathFromUrl(string url, string folder,
            bool forceNotExist = false)
        {
            // GetFileNameWithoutExtension treats the URL as a path and keeps only the text after
            // the last slash, minus any extension.
            string fileName = System.IO.Path.GetFileNameWithoutExtension(url);
            // The folder argument is the cache subfolder. GetStories passes "stories", which is
            // also the folder GetStoryFilePath uses.
            var path = $"{Settings.LocalStoragePath}/{folder}/{fileName}";
            return GetFilePath(path, forceNotExist: forceNotExist);
        }

        /// <summary>
        /// Same folder as the stories list. The file name is the Guid in its default hyphenated
        /// form, the same text Api.GetStory(Guid) puts in the URL.
        /// </summary>
        private static FilePath GetStoryFilePath(Guid id, bool forceNotExist = false)
        {
            var path = $"{Settings.LocalStoragePath}/stories/{id}";
            return GetFilePath(path, forceNotExist: forceNotExist);
        }

        /// <summary>
        /// The cache key is the asset id, not the URL, so a different URL under the same id still
        /// finds the earlier file. The extension comes from the URL and keeps its dot:
        /// ".../clip.ogg" gives ".ogg".
        /// </summary>
        private static FilePath GetFilePath(AssetData data, bool forceNotExist = false)
        {
            // Every asset shares the assets folder, with one file per id.
            string path = $"{Settings.LocalStoragePath}/assets/{data.id}";
            // The extension travels into FilePath separately. GeneralBackend reads it back from
            // filePath.extension to choose the audio type.
            return GetFilePath(path, System.IO.Path.GetExtension(data.url), forceNotExist: forceNotExist);
        }

        /// <summary>
        /// Resolves a cache path and reports whether the file is already there. With forceNotExist
        /// the whole parent directory is deleted, not just the one file. When the directory has to
        /// be created, existed is false without checking for the file. Existence is tested on path
        /// as given, without the extension.
        /// </summary>
        private static FilePath GetFilePath(string path, string extension = null,
            bool forceNotExist = false)
        {
            // GetDirectoryName strips the last segment, so LocalStoragePath/assets/{id} gives
            // LocalStoragePath/assets. All assets share one folder, and all stories share another.
            string directory = System.IO.Path.GetDirectoryName(path);
            // The delete runs only when the folder exists. A forced call on a missing folder goes
            // straight to the creation step below.
            if (Directory.Exists(directory) && forceNotExist)
            {
                // The stories list and single stories share LocalStoragePath/stories. So
                // GetAllStories with force also wipes every cached story file, and the next
                // LoadStory for each id downloads it again.
                Directory.Delete(directory, recursive: true);
            }

            // Also reached right after a forced delete, so the folder is recreated empty before
            // the request that will fill it.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
                return new FilePath(path, extension, existed: false);
            }

            // Reached only when the directory already existed and was not deleted. A forced call
            // always returns earlier through the create branch, so forceNotExist is false here.
            return new FilePath(path, extension,
                existed: !forceNotExist && File.Exists(path));
        }

        /// <summary>
        /// Disabling the component cancels all requests on the shared composite. Requests given
        /// their own composite keep running.
        /// </summary>
        private void OnDisable() => ClearProcess();

        /// <summary>
        /// Unity calls OnDisable before OnDestroy when an enabled component is destroyed, so this
        /// second Clear finds the composite already emptied in that case.
        /// </summary>
        private void OnDestroy() => ClearProcess();

        /// <summary>
        /// Clear disposes every pending request but leaves the composite usable, so new requests
        /// can start afterwards. Cancelled requests call neither their success nor their error
        /// callback.
        /// </summary>
        public void ClearProcess()
        {
            disposables.Clear();
        }

        /// <summary>
        /// Takes no composite argument, so the request always joins the shared one and ClearProcess
        /// can cancel it. force is passed straight through to GeneralBackend.GetStories.
        /// </summary>
        public void GetAllStories(bool force, Action<List<StoryData>> onComplete, Action onError)
        {
            GeneralBackend.GetStories(disposables, force, onComplete, onError);
        }

        /// <summary>
        /// Downloads each asset in list order, one at a time. Null, invalid and already cached
        /// entries are skipped. Passing a separate composite lets the caller cancel this batch
        /// alone, but ClearProcess then does not stop it.
        /// </summary>
        public void DownloadAllAssets(List<AssetData> assets, Action onComplete,
            CompositeDisposable disposables = null)
        {
            // assets must not be null; the private overload reads Count before any other check.
            DownloadAllAssets(assets, 0, onComplete, disposables ?? this.disposables);
        }

        /// <summary>
        /// Handles the item at index and starts index + 1 only once that item is settled, so at
        /// most one download of the batch runs at a time. For three assets, indexes 0, 1 and 2 are
        /// handled in turn, and index 3 reaches the bounds check and calls onComplete.
        /// </summary>
        private void DownloadAllAssets(List<AssetData> assets, int index, Action onComplete,
            CompositeDisposable disposables)
        {
            // An empty list fails index < Count at 0 and completes at once. The public overload
            // starts at 0 and only adds 1, so it does not produce a negative index.
            if (index < 0 || !(index < assets.Count))
            {
                DevLogger.Log(
                    $"{nameof(Backend)}.{nameof(DownloadAllAssets)}() : all assets downloaded");
                // onComplete is called from this branch only, and once per batch that runs to the
                // end.
                onComplete?.Invoke();
                return;
            }

            // The same list object is read by index at each step, so an entry changed between
            // steps is seen when its turn comes.
            var asset = assets[index];
            if (asset == null)
            {
                DevLogger.LogError(
                    $"{nameof(Backend)}.{nameof(DownloadAllAssets)}() : index={index} : asset data is null");
                DevLogger.LogWarning(
                    $"{nameof(Backend)}.{nameof(DownloadAllAssets)}() : try downloading the next asset.");
                // The next index is queued on the main thread instead of called inline. The
                // subscription joins disposables, so clearing them ends the chain and onComplete
                // never runs.
                Observable.Start(() => DownloadAllAssets(assets, index + 1, onComplete, disposables),
                        Scheduler.MainThread)
                    .Subscribe()
                    .AddTo(disposables);
                return;
            }

            // Prepare runs before Validate on every non-null entry, in the same order the public
            // Load methods use.
            asset.Prepare();
            if (!asset.Validate())
            {
                DevLogger.LogError(
                    $"{nameof(Backend)}.{nameof(DownloadAllAssets)}() : " +
                    $"id={asset.id}, name={asset.name} : " +
                    $"invalid asset data");
                DevLogger.LogWarning(
                    $"{nameof(Backend)}.{nameof(DownloadAllAssets)}() : try downloading the next asset.");
                // Invalid entries are logged and skipped through the scheduler exactly as null
                // entries are.
                Observable.Start(() => DownloadAllAssets(assets, index + 1, onComplete, disposables),
                        Scheduler.MainThread)
                    .Subscribe()
                    .AddTo(disposables);
                return;
            }

            // Resolving the path creates the assets folder when it is missing, even for an asset
            // whose download later fails.
            var filePath = GetFilePath(asset);
            // A cached file counts as downloaded and is never fetched again here, whatever its
            // content.
            if (filePath.existed)
            {
                DevLogger.Log(
                    $"{nameof(Backend)}.{nameof(DownloadAllAssets)}() : " +
                    $"id={asset.id}, name={asset.name} : " +
                    $"found file at path={filePath.path}");
                // A cached entry still goes through the scheduler instead of an inline call, so
                // every step of this chain is started the same way.
                Observable.Start(() => DownloadAllAssets(assets, index + 1, onComplete, disposables),
                        Scheduler.MainThread)
                    .Subscribe()
                    .AddTo(disposables);
                return;
            }

            DevLogger.Log(
                $"{nameof(Backend)}.{nameof(DownloadAllAssets)}() : " +
                $"id={asset.id}, name={asset.name} : " +
                $"download asset from url={asset.url} to path={filePath}");
            // If Application.isPlaying is false when the download emits, TakeWhile completes the
            // stream without passing the value on. The next index is then not started, and
            // onComplete does not run.
            ObservableUWR.GetFileAndGetPath(asset.url, filePath.path)
                .TakeWhile(_ => Application.isPlaying)
                .CatchIgnore((UWRErrorException ex) =>
                {
                    DevLogger.LogError(
                        $"{nameof(Backend)}.{nameof(DownloadAllAssets)}() : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"download failed url={asset.url} : {ex}");
                    // A failed download is only logged. The batch moves on, and onComplete still
                    // fires at the end with no sign of the failure.
                    Observable.Start(() => DownloadAllAssets(assets, index + 1, onComplete, disposables),
                            Scheduler.MainThread)
                        .Subscribe()
                        .AddTo(disposables);
                }).Subscribe((_) =>
                {
                    DevLogger.Log(
                        $"{nameof(Backend)}.{nameof(DownloadAllAssets)}() : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"successfully download asset to path={filePath}");
                    // Success and failure both advance by one index and differ only in the log
                    // line.
                    Observable.Start(() => DownloadAllAssets(assets, index + 1, onComplete, disposables),
                            Scheduler.MainThread)
                        .Subscribe()
                        .AddTo(disposables);
                }).AddTo(disposables);
        }

        /// <summary>
        /// onDownloaded runs only after a fresh download. Null or invalid data, a file already
        /// cached and a failed download all return without calling it, and there is no error
        /// callback.
        /// </summary>
        public void DownloadAsset(AssetData asset, Action onDownloaded,
            CompositeDisposable disposables = null)
        {
            if (asset == null)
            {
                DevLogger.LogError(
                    $"{nameof(Backend)}.{nameof(DownloadAsset)}() : asset data is null");
                return;
            }

            // Prepare runs before Validate, matching the batch version.
            asset.Prepare();
            if (!asset.Validate())
            {
                DevLogger.LogError(
                    $"{nameof(Backend)}.{nameof(DownloadAsset)}() : " +
                    $"id={asset.id}, name={asset.name} : invalid asset data");
                return;
            }

            var filePath = GetFilePath(asset);
            if (filePath.existed)
            {
                DevLogger.LogWarning(
                    $"{nameof(Backend)}.{nameof(DownloadAsset)}() : " +
                    $"id={asset.id}, name={asset.name} : " +
                    $"file exists at {filePath.path}");
                return;
            }

            DevLogger.Log(
                $"{nameof(Backend)}.{nameof(DownloadAsset)}() : " +
                $"id={asset.id}, name={asset.name} : " +
                $"download asset from url={asset.url} to path={filePath}");
            // Unlike DownloadAllAssets, this stream has no TakeWhile on Application.isPlaying. The
            // emitted path is ignored, and the file is the one written at filePath.path.
            ObservableUWR.GetFileAndGetPath(asset.url, filePath.path)
                .CatchIgnore((UWRErrorException ex) =>
                {
                    DevLogger.LogError(
                        $"{nameof(Backend)}.{nameof(DownloadAsset)}() : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"download failed url={asset.url} : {ex}");
                }).Subscribe((_) =>
                {
                    DevLogger.Log(
                        $"{nameof(Backend)}.{nameof(DownloadAsset)}() : " +
                        $"id={asset.id}, name={asset.name} : " +
                        $"successfully download asset to path={filePath}");
                    onDownloaded?.Invoke();
                }).AddTo(disposables ?? this.disposables);
        }

        /// <summary>
        /// Loads each asset from the cache in list order through the single-callback GeneralBackend
        /// loaders. The ones that loaded go to onComplete as one array. As with DownloadAllAssets,
        /// the composite decides which call can cancel the batch.
        /// </summary>
        public void LoadAllAssets(List<AssetData> assets, Action<AssetData[]> onComplete, CompositeDisposable disposables = null)
        {
            DevLogger.Log($"{nameof(Backend)}.{nameof(LoadAllAssets)}()");
            // Each batch collects into its own list, so batches that overlap keep their own assets.
            LoadAllAssets(assets, 0, onComplete, new List<AssetData>(), disposables ?? this.disposables);
        }

        private void LoadAllAssets(List<AssetData> assets, int index, Action<AssetData[]> onComplete,
            List<AssetData> loadedAssets, CompositeDisposable disposables)
        {
            // An index past the end means the list is done, and an empty list completes at once.
            // The public overload always starts at 0. assets must not be null, because Count is
            // read before any other check.
            if (index < 0 || !(index < assets.Count))
            {
                DevLogger.Log(
                    $"{nameof(Backend)}.{nameof(LoadAllAssets)}() : all assets loaded");
                // Receives only the assets that loaded, in input order. For example, with three
                // assets where the second fails, the array holds the first and third. ToArray
                // hands over a copy.
                onComplete?.Invoke(loadedAssets.ToArray());
                return;
            }

            var asset = assets[index];
            if (asset == null)
            {
                DevLogger.LogError(
                    $"{nameof(Backend)}.{nameof(LoadAllAssets)}() : index={index} : asset data is null");
                DevLogger.LogWarning(
                    $"{nameof(Backend)}.{nameof(LoadAllAssets)}() : try loading the next asset.");
                // Null and invalid entries go through OnLoadError, so they are skipped exactly
                // like failed loads.
                Observable.Start(() => OnLoadError(assets, index, onComplete, loadedAssets, disposables),
                        Scheduler.MainThread)
                    .Subscribe()
                    .AddTo(disposables);
                return;
            }

            // Each entry is prepared and validated here, because the single-callback loaders
            // chosen below check neither.
            asset.Prepare();
            if (!asset.Validate())
            {
                DevLogger.LogError(
                    $"{nameof(Backend)}.{nameof(LoadAllAssets)}() : " +
                    $"id={asset.id}, name={asset.name} : " +
                    $"invalid asset data");
                DevLogger.LogWarning(
                    $"{nameof(Backend)}.{nameof(LoadAllAssets)}() : try loading the next asset.");
                // OnLoadError is given the current index and moves to index + 1 itself.
                Observable.Start(() => OnLoadError(assets, index, onComplete, loadedAssets, disposables),
                        Scheduler.MainThread)
                    .Subscribe()
                    .AddTo(disposables);
                return;
            }

            // Only these three types continue the chain. Any other type matches no case, so
            // neither callback runs and onComplete is not reached for this batch.
            switch (asset.type)
            {
                case AssetType.Image:
                    // These overloads only read files already in the cache and report an error for
                    // a missing file. DownloadAllAssets or DownloadAsset has to have stored the
                    // file first.
                    GeneralBackend.LoadImageAsset(disposables, asset,
                        data => OnLoadedAsset(data, assets, index, onComplete, loadedAssets, disposables),
                        () => OnLoadError(assets, index, onComplete, loadedAssets, disposables));
                    break;
                // A Bundle entry yields a BundleAsset, which is stored in the results the same way
                // the SingleAsset wrappers are.
                case AssetType.Bundle:
                    GeneralBackend.LoadBundleAsset(disposables, asset,
                        data => OnLoadedAsset(data, assets, index, onComplete, loadedAssets, disposables),
                        () => OnLoadError(assets, index, onComplete, loadedAssets, disposables));
                    break;
                // Audio entries also fail through onError when the URL extension maps to no known
                // audio type. That skips them just like a missing cache file.
                case AssetType.Audio:
                    GeneralBackend.LoadAudioAsset(disposables, asset,
                        data => OnLoadedAsset(data, assets, index, onComplete, loadedAssets, disposables),
                        () => OnLoadError(assets, index, onComplete, loadedAssets, disposables));
                    break;
            }
        }

        /// <summary>
        /// Appends the wrapper built by the loader. The final array holds new SingleAsset or
        /// BundleAsset objects rather than the entries of the input list.
        /// </summary>
        private void OnLoadedAsset(AssetData data, List<AssetData> assets, int index,
            Action<AssetData[]> onComplete, List<AssetData> loadedAssets, CompositeDisposable disposables)
        {
            loadedAssets.Add(data);
            // The next step runs inline inside the load callback, while null and invalid entries
            // go through the main-thread scheduler.
            LoadAllAssets(assets, index + 1, onComplete, loadedAssets, disposables);
        }

        /// <summary>
        /// A failed item is skipped, not retried; the chain goes on at the next index.
        /// </summary>
        private void OnLoadError(List<AssetData> assets, int index, Action<AssetData[]> onComplete, List<AssetData> loadedAssets, CompositeDisposable disposables)
        {
            // For a failure at the last index, this call reaches the bounds check and completes
            // the batch with whatever loaded before it.
            LoadAllAssets(assets, index + 1, onComplete, loadedAssets, disposables);
        }

        /// <summary>
        /// No Prepare or validation happens here. data.id goes straight into both the URL and the
        /// cache file name.
        /// </summary>
        public void LoadStory(StoryData data, Action<StoryProperties> onLoaded, Action onError,
            CompositeDisposable disposables = null)
        {
            GeneralBackend.LoadStory(disposables ?? this.disposables, data, onLoaded, onError);
        }

        /// <summary>
        /// asset must not be null, because Prepare is called on it before any check.
        /// </summary>
        public void LoadAudioAsset(AssetData asset, Action<SingleAsset, AudioClip> onLoaded, Action onError,
            CompositeDisposable disposables = null)
        {
            // The GeneralBackend loaders never call Prepare. Every public entry prepares the data
            // before it is validated there.
            asset.Prepare();
            GeneralBackend.LoadAudioAsset(disposables ?? this.disposables, asset, onLoaded, onError);
        }

        public void LoadImageAsset(AssetData asset, Action<SingleAsset, Texture2D> onLoaded, Action onError, 
            CompositeDisposable disposables = null)
        {
            // Prepare runs before the loader's Validate, as in the audio overload. A null asset
            // fails on this call before any check.
            asset.Prepare();
            GeneralBackend.LoadImageAsset(disposables ?? this.disposables, asset, onLoaded, onError);
        }

        public void LoadBundleAsset(AssetData data, Action<BundleAsset, UnityEngine.AssetBundle> onLoaded,
            Action onError, CompositeDisposable disposables = null)
        {
            data.Prepare();
            GeneralBackend.LoadBundleAsset(disposables ?? this.disposables, data, onLoaded, onError);
        }

        /// <summary>
        /// onLoaded is invoked without a null check, so it must be supplied. If the name is not in
        /// the bundle, Unity yields a null asset, which still goes to onLoaded.
        /// </summary>
        public void LoadBundleObject(BundleAsset asset, AssetObject obj, Action<AssetObject, UnityEngine.Object> onLoaded,
            Action onError, CompositeDisposable disposables = null)
        {
            // The support check runs before logging and before asset.bundle is touched, so an
            // unsupported type ends in onError without a load request.
            if (!SupportedObjects.IsSupported(obj.type))
            {
                DevLogger.LogError(
                    $"{nameof(Backend)}.{nameof(LoadBundleObject)}() : " +
                    $"id={obj.assetId}, name={obj.name} : " +
                    $"object type={obj.type} is invalid");
                onError?.Invoke();
                return;
            }
            DevLogger.Log(
                $"{nameof(Backend)}.{nameof(LoadBundleObject)}() : " +
                $"id={obj.assetId}, name={obj.name}");
            // LoadAssetAsync runs on the bundle held by the BundleAsset. The observable emits the
            // finished request, and its asset is read in the callback. Unlike the network methods,
            // the CatchIgnore here catches any Exception, so every error the stream reports
            // reaches onError.
            asset.bundle.LoadAssetAsync(obj.name, obj.type)
                .AsAsyncOperationObservable()
                .CatchIgnore((Exception ex) =>
                {
                    DevLogger.LogError(
                        $"{nameof(Backend)}.{nameof(LoadBundleObject)}() : " +
                        $"id={obj.assetId}, name={obj.name} : failed : {ex}");
                    onError?.Invoke();
                })
                .Subscribe((request) =>
                {
                    DevLogger.Log(
                        $"{nameof(Backend)}.{nameof(LoadBundleObject)}() : " +
                        $"id={obj.assetId}, name={obj.name} : success");
                    onLoaded.Invoke(obj, request.asset);
                })
                .AddTo(disposables ?? this.disposables);
        }

        /// <summary>
        /// Synchronous load from the bundle. Returns null for an unsupported type or when the load
        /// throws.
        /// </summary>
        public UnityEngine.Object GetBundleObject(BundleAsset asset, AssetObject obj)
        {
            // Uses the same support gate as LoadBundleObject. An unsupported type returns null
            // without a load attempt.
            if (!SupportedObjects.IsSupported(obj.type))
            {
                DevLogger.LogError(
                    $"{nameof(Backend)}.{nameof(GetBundleObject)}() : " +
                    $"id={obj.assetId}, name={obj.name} : " +
                    $"object type={obj.type} is invalid");
                return null;
            }
            DevLogger.Log(
                $"{nameof(Backend)}.{nameof(GetBundleObject)}() : " +
                $"id={obj.assetId}, name={obj.name}");
            // ret stays null when LoadAsset throws, so callers see the same null for a thrown load
            // as for an unsupported type.
            UnityEngine.Object ret = null;
            try
            {
                ret = asset.bundle.LoadAsset(obj.name, obj.type);
                DevLogger.Log(
                    $"{nameof(Backend)}.{nameof(GetBundleObject)}() : " +
                    $"id={obj.assetId}, name={obj.name} : success");
            }
            catch (Exception ex)
            {
                DevLogger.LogError(
                    $"{nameof(Backend)}.{nameof(GetBundleObject)}() : " +
                    $"id={obj.assetId}, name={obj.name} : failed : {ex}");
            }
            return ret;
        }

        /// <summary>
        /// The object's type must equal T exactly; a base or derived type counts as a mismatch. For
        /// example, type GameObject with T as UnityEngine.Object returns null.
        /// </summary>
        public T GetBundleObject<T>(BundleAsset bundleAsset, AssetObject assetObject) where T : UnityEngine.Object
        {
            Type requestType = typeof(T);
            // assetObject?.type == null covers both a null assetObject and a null type, so after
            // this check both are known to be set.
            if (assetObject?.type == null || assetObject.type != requestType)
            {
                DevLogger.LogError(
                    $"{nameof(Backend)}.{nameof(GetBundleObject)}<{requestType.Name}>() : " +
                    $"id={assetObject?.assetId}, name={assetObject?.name} : " +
                    $"asset type mismatched, expected={requestType}, received={assetObject?.type}");
                return null;
            }
            // Reached only after the exact match, so T itself has to be a supported type for
            // anything to load.
            if (!SupportedObjects.IsSupported(assetObject.type))
            {
                DevLogger.LogError(
                    $"{nameof(Backend)}.{nameof(GetBundleObject)}() : " +
                    $"id={assetObject.assetId}, name={assetObject.name} : " +
                    $"object type={assetObject.type} is invalid");
                return null;
            }
            DevLogger.Log(
                $"{nameof(Backend)}.{nameof(GetBundleObject)}() : " +
                $"id={assetObject.assetId}, name={assetObject.name}");
            T ret = null;
            try
            {
                // LoadAsset<T> looks up the name using typeof(T), which equals assetObject.type
                // after the checks above.
                ret = bundleAsset.bundle.LoadAsset<T>(assetObject.name);
                DevLogger.Log(
                    $"{nameof(Backend)}.{nameof(GetBundleObject)}() : " +
                    $"id={assetObject.assetId}, name={assetObject.name} : success");
            }
            catch (Exception ex)
            {
                DevLogger.LogError(
                    $"{nameof(Backend)}.{nameof(GetBundleObject)}() : " +
                    $"id={assetObject.assetId}, name={assetObject.name} : failed : {ex}");
            }
            return ret;
        }

        /// <summary>
        /// Shared composite used whenever a caller passes none; ClearProcess empties it.
        /// </summary>
        private CompositeDisposable disposables = new CompositeDisposable();
    }
}
