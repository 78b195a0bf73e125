// Found through the project's include paths (<Dirs>), not beside the sources.
#pragma once

#define MAX_SHAPES 16
