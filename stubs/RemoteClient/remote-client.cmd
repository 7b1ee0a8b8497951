@echo off
rem Plain stand-in for an external remote-access client: writes the arguments it was started with, one a line,
rem to %REMOTE_CLIENT_LOG% (default: remote-client.log beside it).
if "%REMOTE_CLIENT_LOG%"=="" set REMOTE_CLIENT_LOG=%~dp0remote-client.log
type nul > "%REMOTE_CLIENT_LOG%"
:next
if "%~1"=="" goto :eof
echo %~1>> "%REMOTE_CLIENT_LOG%"
shift
goto next
