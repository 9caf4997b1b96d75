/*
 * A single-method contract for anything that can supply a video Uri.
 */
using System;

namespace Apollo.User_Controls
{
    public interface IVideoUriCreator
    {
        Uri GetVideoUri();
    }
}
