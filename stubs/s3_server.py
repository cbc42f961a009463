# Stand-in for Amazon S3, for the tests: moto's S3 server (the moto package already installed
# on this kind of machine) on 127.0.0.1 at a free port, with the add-in's bucket created.
# Prints one line, http://127.0.0.1:PORT, then serves until SIGTERM or SIGINT.
import json
import logging
import os
import signal
import sys
import threading
import types

# moto.server imports flask_cors, which is not installed; a no-op CORS is all it needs.
flask_cors = types.ModuleType("flask_cors")
flask_cors.CORS = lambda *args, **kwargs: None
sys.modules["flask_cors"] = flask_cors

import boto3  # noqa: E402
from moto.server import ThreadedMotoServer  # noqa: E402

HOST = "127.0.0.1"
REGION = "eu-north-1"
SETTINGS = os.path.join(os.path.dirname(os.path.abspath(__file__)),
                        "..", "Gardanor", "src", "appsettings.json")


def main():
    with open(SETTINGS, encoding="utf-8-sig") as f:
        bucket = json.load(f)["BUCKET_NAME"]

    # Port 0: the system picks a free port when the server binds, so no other process can take
    # it in between. verbose=False keeps moto's own start message off stdout.
    logging.getLogger("werkzeug").setLevel(logging.ERROR)
    server = ThreadedMotoServer(ip_address=HOST, port=0, verbose=False)
    server.start()
    endpoint = "http://%s:%d" % (HOST, server.get_host_and_port()[1])

    s3 = boto3.client("s3", endpoint_url=endpoint, region_name=REGION,
                      aws_access_key_id="test", aws_secret_access_key="test")
    s3.create_bucket(Bucket=bucket,
                     CreateBucketConfiguration={"LocationConstraint": REGION})

    stop = threading.Event()
    signal.signal(signal.SIGTERM, lambda *_: stop.set())
    signal.signal(signal.SIGINT, lambda *_: stop.set())

    print(endpoint, flush=True)
    while not stop.wait(1):
        pass
    server.stop()


if __name__ == "__main__":
    main()
